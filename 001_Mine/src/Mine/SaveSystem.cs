/*
 * Every getter and setter runs load_if_needed first, so the first access of any kind fills the
 * three dictionaries from file. Typed helpers map onto the stores: bools and enums to ints, dates
 * to the text of DateTime.ToBinary, and vectors to three float keys. Changes stay in memory until
 * save_game_state writes all three stores and records the name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The game state: typed keys kept in three stores (ints, floats, strings) that SaveStateExporter writes to
// <persistent data>/<name>.sav. The state last saved is loaded on first use; its name is kept in PlayerPrefs.
public static class SaveSystem
{
    private const string GAME_STATE_NAME_KEY = "SaveSystem::GameStateName";
    /// <summary>
    /// Suffixes are appended to a key, so set_vector3("Cam", v) writes Cam::x, Cam::y and Cam::z to
    /// the float store.
    /// </summary>
    private const string X = "::x", Y = "::y", Z = "::z";
    /// <summary>
    /// Position and rotation of one key get separate entries: Claw::Position::x and
    /// Claw::Rotation::x never collide.
    /// </summary>
    private const string POSITION = "::Position", ROTATION = "::Rotation";

    private static Dictionary<string, int> s_ints = new Dictionary<string, int>();
    private static Dictionary<string, float> s_floats = new Dictionary<string, float>();
    private static Dictionary<string, string> s_strings = new Dictionary<string, string>();
    private static bool s_is_loaded = false;

    public static event Action on_load_game_state_started_event;
    public static event Action<bool> on_load_game_state_finished_event;

    public static void save_game_state(string name)
    {
        // Loads first, so a save made before any read does not write empty stores over the file.
        load_if_needed();
        SaveStateExporter.save_game_state_to_file(name, s_ints, s_floats, s_strings);
        // Recorded only after the file is written, so the next session's load reads this name.
        PlayerPrefs.SetString(GAME_STATE_NAME_KEY, name);
        PlayerPrefs.Save();
    }

    // Forgets every key and deletes the saved file (DebugDataWipe).
    public static void delete_game_state()
    {
        SaveStateExporter.delete_save_files(PlayerPrefs.GetString(GAME_STATE_NAME_KEY, string.Empty));
        PlayerPrefs.DeleteKey(GAME_STATE_NAME_KEY);
        s_ints.Clear();
        s_floats.Clear();
        s_strings.Clear();
        // Marked loaded so the next access does not reload from the deleted file; the stores stay
        // empty.
        s_is_loaded = true;
    }

    /// <summary>
    /// The type argument is not consulted; a key found in any of the three stores counts.
    /// </summary>
    public static bool has_key(string key, SaveKeyType type = SaveKeyType.Other)
    {
        load_if_needed();
        return s_ints.ContainsKey(key) || s_floats.ContainsKey(key) || s_strings.ContainsKey(key);
    }

    public static void delete_key(string key)
    {
        load_if_needed();
        // Removes the key from all stores, since its kind is not tracked; a missing key changes
        // nothing.
        s_ints.Remove(key);
        s_floats.Remove(key);
        s_strings.Remove(key);
    }

    public static int get_int(string key, int default_value = 0)
    {
        return get(s_ints, key, default_value);
    }

    public static void set_int(string key, int value)
    {
        set(s_ints, key, value);
    }

    public static float get_float(string key, float default_value = 0f)
    {
        return get(s_floats, key, default_value);
    }

    public static void set_float(string key, float value)
    {
        set(s_floats, key, value);
    }

    public static string get_string(string key, string default_value = "")
    {
        return get(s_strings, key, default_value);
    }

    /// <summary>
    /// Null is stored as an empty string, so get_string never returns null for a stored key.
    /// </summary>
    public static void set_string(string key, string value)
    {
        set(s_strings, key, value ?? string.Empty);
    }

    public static bool get_bool(string key, bool default_value = false)
    {
        // Any nonzero int reads as true, so set_int(k, 5) followed by get_bool(k) gives true.
        return get(s_ints, key, default_value ? 1 : 0) != 0;
    }

    public static void set_bool(string key, bool value)
    {
        set(s_ints, key, value ? 1 : 0);
    }

    public static DateTime get_date(string key, DateTime default_value = default(DateTime))
    {
        long binary;
        // A missing key yields an empty string, which fails TryParse and returns default_value; a
        // stored value restores the DateTime from its ToBinary text.
        return long.TryParse(get(s_strings, key, string.Empty), out binary) ? DateTime.FromBinary(binary) : default_value;
    }

    public static void set_date(string key, DateTime value)
    {
        set(s_strings, key, value.ToBinary().ToString());
    }

    public static T get_enum<T>(string key, T default_value) where T : struct
    {
        // Any stored int converts back, even one no member has; Convert.ToInt32 throws for an enum
        // value outside int range.
        return (T)Enum.ToObject(typeof(T), get(s_ints, key, Convert.ToInt32(default_value)));
    }

    public static void set_enum<T>(string key, T value) where T : struct
    {
        set(s_ints, key, Convert.ToInt32(value));
    }

    public static Vector3 get_vector3(string key)
    {
        // Each missing axis reads as 0, so an unset key gives Vector3.zero.
        return new Vector3(get(s_floats, key + X, 0f), get(s_floats, key + Y, 0f), get(s_floats, key + Z, 0f));
    }

    public static void set_vector3(string key, Vector3 value)
    {
        set(s_floats, key + X, value.x);
        set(s_floats, key + Y, value.y);
        set(s_floats, key + Z, value.z);
    }

    public static Vector3 get_position(string key)
    {
        return get_vector3(key + POSITION);
    }

    public static void set_position(string key, Vector3 position)
    {
        set_vector3(key + POSITION, position);
    }

    public static void set_position(string key, Transform transform)
    {
        set_vector3(key + POSITION, transform.position);
    }

    // Euler angles.
    public static Vector3 get_rotation(string key)
    {
        return get_vector3(key + ROTATION);
    }

    public static void set_rotation(string key, Vector3 euler_angles)
    {
        set_vector3(key + ROTATION, euler_angles);
    }

    /// <summary>
    /// Every read goes through here and triggers the lazy load.
    /// </summary>
    private static T get<T>(Dictionary<string, T> store, string key, T default_value)
    {
        load_if_needed();
        T value;
        return store.TryGetValue(key, out value) ? value : default_value;
    }

    /// <summary>
    /// Overwrites any existing entry; the value lives only in memory until save_game_state.
    /// </summary>
    private static void set<T>(Dictionary<string, T> store, string key, T value)
    {
        load_if_needed();
        store[key] = value;
    }

    // A fresh install has no state saved: it loads empty and succeeds.
    private static void load_if_needed()
    {
        if (s_is_loaded)
        {
            return;
        }
        // Set before the events fire, so a listener that reads or writes keys does not start a
        // second load.
        s_is_loaded = true;

        if (on_load_game_state_started_event != null)
        {
            on_load_game_state_started_event();
        }

        string name = PlayerPrefs.GetString(GAME_STATE_NAME_KEY, string.Empty);
        // With a recorded name, success is the exporter's return value, which is then passed to
        // the finished event.
        bool success = string.IsNullOrEmpty(name) || SaveStateExporter.load_game_state_from_file(name, s_ints, s_floats, s_strings);

        if (on_load_game_state_finished_event != null)
        {
            on_load_game_state_finished_event(success);
        }
    }
}
