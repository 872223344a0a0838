/*
 * Debug-only assertion helpers. Because of the Conditional attributes, the compiler drops every
 * call, including the evaluation of its arguments, unless DEBUG or UNITY_EDITOR is defined where
 * the call is made.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public static class AssertHelper {
	/// <summary>
	/// assert_unique_key appends its keys to this list, and nothing in this class clears it.
	/// </summary>
	static List<string> s_unique_keys = new List<string>();

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void assert_unique_key(string key, Object context) {
		s_unique_keys.Add(key);
	}

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void assert_dictionary<T, U>(T dictionary_key, Dictionary<T, U> dictionary, Object context) {
	}

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void assert_unique_array<T>(T[] array, Object context) {
	}

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void assert_spawner(string save_key_base, WorldObject world_object, Object context) {
	}

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void assert_spawner(string save_key_base, string unique_id, Object context) {
	}

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void assert_world_object(WorldObject world_object, Object context) {
	}

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void assert_bonus(PrizeLineBonusType bonus_type, MachineType machine_type) {
	}

}
