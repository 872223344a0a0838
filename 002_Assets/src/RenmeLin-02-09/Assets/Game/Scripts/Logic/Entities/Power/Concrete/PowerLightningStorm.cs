/*
 * Runs a chain of lightning strikes, each picking a random idle object whose loot is a resource
 * capsule. The strike knocks nearby objects away from it, plays a pooled lightning effect that
 * alternates between two prefabs, and hands the struck object to the WorldObjectFactory for
 * acquisition. activate rolls the strike count and starts the coroutine; waits between strikes
 * shrink by m_interval_dilation and hold while the world is paused. A machine-setup listener
 * registered in on_setup cancels the chain and stops playing effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerLightningStorm : PowerBase
{
    /// <summary>
    /// Each roll that passes adds one strike to m_base_num_strikes; the chance per roll is
    /// m_chain_base_chance + m_chain_chance_per_level × level.
    /// </summary>
    [SerializeField] private int m_num_chain_rolls;
    [SerializeField] private float m_chain_base_chance;
    [SerializeField] private float m_chain_chance_per_level;

    [SerializeField] private int m_base_num_strikes = 1;
    [SerializeField] private float m_min_chain_interval = 0.5f;
    [SerializeField] private float m_max_chain_interval = 1f;
    [SerializeField] private float m_interval_dilation = 0.5f;
    /// <summary>
    /// Seconds to wait when no resource object is idle; that attempt still uses up one strike of
    /// the chain.
    /// </summary>
    [SerializeField] private float m_retarget_cooldown = 5;

    [SerializeField] private float m_knockback_power = 500;
    [SerializeField] private AnimationCurve m_force_curve;
    [SerializeField] private float m_knockback_radius = 0.75f;

    [SerializeField] private GameObject m_fx_prefab_1;
    [SerializeField] private GameObject m_fx_prefab_2;
    /// <summary>
    /// Chooses the prefab for the next newly created effect; it flips only when an effect is
    /// instantiated, not when a pooled one is reused.
    /// </summary>
    private bool m_alternate_fx;

    private List<ParticleSystem> m_lightning_particles = new List<ParticleSystem>();

    /////

    public override PowerType PowerType
    {
        get { return PowerType.LightningStorm; }
    }


    ///// MonoBehaviourSingleton

    public override void on_setup()
    {
        base.on_setup();

        // EVENTS
        Main.on_machine_setup_start_event += on_machine_setup_start_listener;
    }


    //// PowerBase

    public override void activate(PowerActivationType type, int level)
    {
        base.activate(type, level);

        // Calculate number of strikes
        int num_strikes = m_base_num_strikes;
        for (int i = 0; i < m_num_chain_rolls; ++i)
        {
            if (GameHelper.chance_check(m_chain_base_chance + (m_chain_chance_per_level * level)))
            {
                num_strikes++;
            }
        }

        this.StartCoroutine(lightning_storm_coroutine(num_strikes));
    }


    //// PowerLightning

    private IEnumerator lightning_storm_coroutine(int num_strikes)
    {
        for (int index = 0; index < num_strikes; ++index)
        {
            while (Main.IsWorldPaused)
            {
                yield return new WaitForEndOfFrame();
            }

            // Get random object in idle, but first ensure that its a resouce - not a reward
            List<WorldObject> objects = GameHelperPC2.get_idle_world_objects(true);
            // Walks backward so removing an entry does not shift entries not yet visited.
            for (int i = objects.Count - 1; i >= 0; --i)
            {
                if (!(objects[i].LootReference is LootCapsuleResource))
                {
                    objects.Remove(objects[i]);
                }
            }
            WorldObject target_object = GameHelper.get_random_entry<WorldObject>(objects);
            if (target_object == null)
            {
                yield return new WaitForSeconds(m_retarget_cooldown);
                // continue also skips the diminishing cooldown below, so the retarget wait
                // replaces it for this strike.
                continue;
            }

            // Get strike position
            Vector3 strike_position = target_object.transform.position;
            // Flattened to floor height, like the explosion centre, before the overlap test.
            strike_position.y = 0;

            // Knockback surrounding objects
            List<Collider> knockback_objects = new List<Collider>(Physics.OverlapSphere(strike_position, m_knockback_radius));

            // Exclude objects currently being grasped
            List<WorldObject> grabbed_objects = ClawManager.Current.GripDetector.Collisions;
            foreach (WorldObject grabbed_object in grabbed_objects)
            {
                knockback_objects.Remove(grabbed_object.Collider);
            }

            // Knockback
            foreach (Collider collider in knockback_objects)
            {
                WorldObject world_object = collider.GetComponent<WorldObject>();
                if (world_object == null)
                {
                    continue;
                }
                // Neighbours are pushed but keep their acquisition type; only the target is tagged
                // and acquired below.
                apply_knockback_force(strike_position, world_object.rigidbody);
            }

            // Draw lightning effects
            activate_lightning_effects(strike_position);

            // Acquire the struck player object
            target_object.AcquisitionType = AcquisitionType.PowerLightning;
            // Acquisition comes after the knockback, and the target is not excluded from the
            // sphere, so it can be pushed too if its collider overlaps.
            MonoBehaviourSingleton<WorldObjectFactory>.Instance.acquire(target_object);
            
            // Get next interval, diminishing
            float strike_cooldown = Random.Range(m_min_chain_interval, m_max_chain_interval) * Mathf.Pow(m_interval_dilation, index);
            while (strike_cooldown > 0)
            {
                while (Main.IsWorldPaused)
                {
                    yield return new WaitForEndOfFrame();
                }
                strike_cooldown -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// The direction leans from up toward outward as the curve value rises, and strength shrinks by
    /// (1 - curve value). Unlike the explosion, no helper force toward the acquisition bin is
    /// added.
    /// </summary>
    private void apply_knockback_force(Vector3 impact_origin, Rigidbody rigid_body)
    {
        Vector3 target_position = rigid_body.position;

        // Calculate explosion direction and falloff
        Vector3 knockback_direction = Vector3.Normalize(target_position - impact_origin);
        // 0 at the strike point, 1 at or past m_knockback_radius.
        float knockback_force_percentage_index = Mathf.Clamp01(Vector3.Distance(target_position, impact_origin) / m_knockback_radius);

        // Calculate vertical lob
        float lob_force_percentage_index = m_force_curve.Evaluate(knockback_force_percentage_index);
        Vector3 force_direction = Vector3.RotateTowards(Vector3.up, knockback_direction, lob_force_percentage_index * Mathf.PI * 2f, Mathf.PI / 2f);

        // Calculate knockback forces
        Vector3 knockback_force = force_direction * m_knockback_power * (1 - lob_force_percentage_index);

        // Apply explosion forces
        rigid_body.AddForce(knockback_force, ForceMode.Force);
    }

    private void activate_lightning_effects(Vector3 strike_position)
    {
        // Find already-exisiting effect
        ParticleSystem effect = null;
        foreach (ParticleSystem system in m_lightning_particles)
        {
            if (system != null && system.isStopped)
            {
                effect = system;
                break;
            }
        }

        // Instantiate a new effect if necessary
        if (effect == null)
        {
            GameObject fx_prefab = m_alternate_fx ? m_fx_prefab_2 : m_fx_prefab_1;
            m_alternate_fx = !m_alternate_fx;
            effect = (Object.Instantiate(fx_prefab) as GameObject).GetComponent<ParticleSystem>();
            m_lightning_particles.Add(effect);
        }

        // Position and play
        effect.transform.position = strike_position;
        effect.Play();

        // Play sound
        SoundManager.Instance.play_sound(SoundType.Thunder, 0);
    }

    /////

    private void on_machine_setup_start_listener(Machine machine)
    {
        // Stop coroutines
        this.StopAllCoroutines();

        // Stop effects
        foreach (ParticleSystem system in m_lightning_particles)
        {
            // Stopped systems stay in the pool, so later strikes can reuse them.
            if (system != null && system.isPlaying)
            {
                system.Stop();
            }
        }
    }
}
