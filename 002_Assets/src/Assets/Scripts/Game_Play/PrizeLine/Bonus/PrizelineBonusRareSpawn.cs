/*
 * Prize-line bonus for spawning a random rare prize, with a static effect that BonusManager calls
 * when its chance roll succeeds.
 */
using UnityEngine;

public class PrizelineBonusRareSpawn : PrizeLineBonusFloatValue
{
	[SerializeField] private float m_utility_exponent = 0f;

	private static float s_utility_exponent = 0;

	public static bool IsActive { get; private set; }
	public override PrizeLineBonusType BonusType { get { return PrizeLineBonusType.SpawnRandomRarePrize; } }
	/// <summary>
	/// Returns the configured exponent only while activate_bonus_effect is spawning, so spawn code
	/// can read it during that call; at all other times it returns 1.
	/// </summary>
	public static float UtilityExponent { get { return IsActive ? s_utility_exponent : 1f; } }

	public static void activate_bonus_effect()
	{
		IsActive = true;

		MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn_random<LootPrize>(SpawnSource.PrizeLineProc, true);

		IsActive = false;
	}

	protected override void Awake()
	{
		base.Awake();

		// The first instance with a nonzero exponent sets the shared static value, and later
		// instances do not overwrite it.
		if (s_utility_exponent == 0f && m_utility_exponent != 0f)
		{
			s_utility_exponent = m_utility_exponent;
		}
	}
}
