using UnityEngine;

/// <summary>
/// Generates a mission with the first known ObjectiveGenerator and first known
/// RewardGenerator in the hierarchy.
/// </summary>
public class LinearMissionGenerator : MissionGenerator
{
    [SerializeField]
    private int m_priority = 0;
    [SerializeField]
    private int m_mission_assistance_grab_threshold = 0;
    [SerializeField]
    private int m_mission_assistance_spawn_max = 0;

    /// <summary>
    /// This variable holds the list of conditions that gate a player's ability
    /// to gain a mission.  If all conditions evaluate to true, a mission is
    /// generated.  Gathered with GetComponents in on_setup.
    /// </summary>
    private GameConditionBase[] m_game_conditions;

    /// <summary>
    /// These consume game metrics on mission generation, i.e. Power up spawn.
    /// </summary>
    private MissionGenerationActionBase[] m_mission_generation_actions;

    public override bool IsGeneratorActive
    {
        get
        {
            if (NumMissionsCompleted > 0)
            {
                return false;
            }

            for (int i = 0; i < m_game_conditions.Length; ++i)
            {
                if (!m_game_conditions[i].evaluate())
                {
                    return false;
                }
            }

            return ObjectiveGenerators[0].IsGeneratorActive;
        }

    }

    public int Priority { get { return m_priority; } }

    /// <summary>
    /// Generate a mission.  By construction, we require ObjectiveGenerators and
    /// RewardGenerators to be length 1 by using the index operator, and SHOULD
    /// never hit the out of bounds exception by construction.
    /// </summary>
    public Mission generate_mission()
    {
        if (ObjectiveGenerators.Count != 1 || RewardGenerators.Count != 1)
        {
            return null;
        }

        for (int i = 0; i < m_mission_generation_actions.Length; ++i)
        {
            m_mission_generation_actions[i].activate();
        }

        ObjectiveBase objective = ObjectiveGenerators[0].generate();
        RewardBase reward = RewardGenerators[0].generate(1f); // Linear missions do not scale like complex. We now provide flat rate which triggers a bonusing behavior.

        MissionAssistance assistance = new MissionAssistance(new MissionAssistanceData()
        {
            GrabThreshold = Mathf.Max(m_mission_assistance_grab_threshold, 0),
            SpawnMax = Mathf.Max(m_mission_assistance_spawn_max, 0)
        });

        return new Mission(objective, reward, UniqueGeneratorID, assistance);
    }

    public override void on_setup()
    {
        base.on_setup();

        m_game_conditions = GetComponents<GameConditionBase>();
        m_mission_generation_actions = GetComponents<MissionGenerationActionBase>();
    }
}
