/*
 * Always-active generator that builds a mission from a randomly chosen ready objective generator
 * and a randomly chosen reward generator. An objective generator is ready when it is active and
 * clashes with no mission in ignore_list, either by sharing its generator ID or by conflicting
 * objective type. The reward is scaled by the objective's difficulty. Cooldown counters are
 * updated whenever no generator is ready and after every successful pick.
 */
using UnityEngine;
using System.Collections.Generic;

public class RepeatableMissionGenerator : MissionGenerator
{
    public override bool IsGeneratorActive { get { return true; } }

    public Mission generate_mission(List<Mission> ignore_list)
    {
        List<ObjectiveGeneratorBase> ready_objective_generators = new List<ObjectiveGeneratorBase>();
        foreach(ObjectiveGeneratorBase objective_generator in ObjectiveGenerators)
        {
            // Activity is checked first, so inactive generators are never compared against the
            // ignore list.
            if(!objective_generator.IsGeneratorActive)
                continue;

            bool is_conflicting = false;
            foreach(Mission current_mission in ignore_list)
            {
                // The same objective generator is never used twice across the missions in
                // ignore_list.
                if(current_mission.Objective.UniqueObjectiveGeneratorID == objective_generator.UniqueID)
                {
                    is_conflicting = true;
                    break;
                }

                if(current_mission.Objective.is_conflicting(objective_generator.ObjectiveType))
                {
                    is_conflicting = true;
                    break;
                }
            }

            if(!is_conflicting)
            {
                ready_objective_generators.Add(objective_generator);
            }
        }

        if(ready_objective_generators.Count == 0)
        {
            // When nothing is ready, every objective generator's counter drops by one, inactive
            // ones included.
            ObjectiveGenerators.ForEach(x => x.CooldownCounter--);
            return null;
        }

        ObjectiveGeneratorBase objective_generator_to_use = ready_objective_generators.get_random_object();
        if(objective_generator_to_use == null)
        {
            return null;
        }

        // The reward generator is chosen independently of the objective.
        RewardGeneratorBase reward_generator_to_use = RewardGenerators.get_random_object();
        if(reward_generator_to_use == null)
        {
            return null;
        }

        IDifficultyRating maybe_difficulty_rating = objective_generator_to_use as IDifficultyRating;
        // Objectives without a difficulty rating scale the reward by 1.0.
        RewardBase reward = reward_generator_to_use.generate(maybe_difficulty_rating == null ? 1.0f : maybe_difficulty_rating.DifficultyRating);
        ObjectiveBase objective = objective_generator_to_use.generate();

        // only update the counter once we are sure that a mission was created
        foreach(ObjectiveGeneratorBase objective_generator in ObjectiveGenerators)
        {
            // The chosen generator restarts at its Cooldown and all others drop by one. For
            // example, if the chosen one has Cooldown 3 and another sits at 2, they become 3 and
            // 1.
            if(objective_generator == objective_generator_to_use)
            {
                objective_generator.CooldownCounter = objective_generator.Cooldown;
            }
            else
            {
                objective_generator.CooldownCounter--;
            }
        }

        // Assistance starts from a fresh record with all counters at 0.
        MissionAssistance mission_assistance = new MissionAssistance(new MissionAssistanceData());
        return new Mission(objective, reward, UniqueGeneratorID, mission_assistance);
    }
}
