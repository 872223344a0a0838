/*
 * Turns one activation into a timed chain of explosions. activate rolls the chain length and
 * starts a coroutine. For each explosion, that coroutine plays a pooled particle effect, finds
 * WorldObjects in a sphere and skips those held by the claw. It tags the rest as explosion
 * acquisitions and pushes them with a blast plus helper forces aimed at the acquisition bin. The
 * first blast is centred under the claw's grip-assist position, later ones at random spawn
 * positions, with shrinking waits between them, and a machine-setup listener registered in
 * on_setup cancels running chains and stops playing effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerExplosion : PowerBase
{
    /// <summary>
    /// Number of independent chance rolls in activate; each roll that passes adds one explosion on
    /// top of m_base_num_explosions.
    /// </summary>
    [SerializeField] private int m_num_chain_rolls;
    [SerializeField] private float m_chain_base_chance;
    /// <summary>
    /// Added to m_chain_base_chance once per level, so the chance for every roll grows linearly
    /// with the power level.
    /// </summary>
    [SerializeField] private float m_chain_chance_per_level;

    [SerializeField] private int m_base_num_explosions = 1;
    [SerializeField] private float m_min_chain_interval = 0.5f;
    [SerializeField] private float m_max_chain_interval = 1f;
    /// <summary>
    /// Raised to the explosion index to scale the wait after each explosion; 0.5 halves every
    /// successive wait.
    /// </summary>
    [SerializeField] private float m_interval_dilation = 0.5f;

    [SerializeField] private float m_vertical_helper_force = 1000;
    [SerializeField] private float m_horizontal_helper_force = 1000;
    [SerializeField] private float m_vertical_helper_falloff = 0.7f;
    [SerializeField] private float m_horizontal_helper_falloff = 0.8f;
    /// <summary>
    /// Maps the distance fraction (0 at the blast centre, 1 at m_radius) to a lob factor that both
    /// tilts the push away from straight up and scales down the blast part of the force.
    /// </summary>
    [SerializeField] private AnimationCurve m_force_curve;
    [SerializeField] private float m_explosion_power = 3000;
    [SerializeField] private float m_initial_explosion_boost = 1.5f;

    [SerializeField] private float m_radius = 1;

    [SerializeField] private GameObject m_fx_prefab;

    /// <summary>
    /// Pool of instantiated effects; an entry is reused once it has stopped, and entries are never
    /// removed from the list.
    /// </summary>
    private List<ParticleSystem> m_explosion_particles = new List<ParticleSystem>();

    /////

    public override PowerType PowerType
    {
        get { return PowerType.ExplosiveGrabs; }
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

        // Calculate number of explosions
        int num_explosions = m_base_num_explosions;
        // Example: base 1, three rolls, base chance 0.1, 0.1 per level and level 2 give a 0.3
        // chance per roll, so the chain has 1 to 4 explosions.
        for (int i = 0; i < m_num_chain_rolls; ++i)
        {
            if (GameHelper.chance_check(m_chain_base_chance + (m_chain_chance_per_level * level)))
            {
                num_explosions++;
            }
        }

        this.StartCoroutine(explosion_chain_coroutine(num_explosions));
    }


    //// PowerExplosion

    private IEnumerator explosion_chain_coroutine(int num_explosions)
    {
        // Initial explosion is centered on the claw
        Vector3 next_explosion_position = ClawManager.Current.GripAssistPosition;
        // Flattened to y = 0 so the overlap sphere is centred at floor height under the claw
        // rather than at the claw's own height.
        next_explosion_position.y = 0;

        // Spawn explosions
        for (int index = 0; index < num_explosions; ++index)
        {
            // Draw explosion effects
            activate_explosion_effects(next_explosion_position);

            // Get all objects in radius of explosion
            List<Collider> knockback_objects = new List<Collider>(Physics.OverlapSphere(next_explosion_position, m_radius));

            // Exclude objects currently being grasped
            List<WorldObject> grabbed_objects = ClawManager.Current.GripDetector.Collisions;
            foreach (WorldObject grabbed_object in grabbed_objects)
            {
                // Removal is by collider, so objects in the claw's grip are not pushed out of it.
                knockback_objects.Remove(grabbed_object.Collider);
            }

            // Knockback
            foreach (Collider collider in knockback_objects)
            {
                WorldObject world_object = collider.GetComponent<WorldObject>();
                // Colliders without a WorldObject, such as machine geometry, receive no force.
                if (world_object == null)
                {
                    continue;
                }
                world_object.AcquisitionType = AcquisitionType.PowerExplosion;
                // Only the first explosion (index 0) gets the m_initial_explosion_boost
                // multiplier.
                apply_explosion_forces(next_explosion_position, world_object.rigidbody, index == 0);
            }

            // Next explosion will spawn at other location in the machine
            next_explosion_position = MachineManager.CurrentLogic.SpawnArea.get_random_spawn_position();
            next_explosion_position.y = 0;

            // Get next interval, diminishing
            float explosion_cooldown = Random.Range(m_min_chain_interval, m_max_chain_interval) * Mathf.Pow(m_interval_dilation, index);
            while (explosion_cooldown > 0)
            {
                // While the world is paused the countdown is held, so only unpaused frame time is
                // subtracted.
                while (Main.IsWorldPaused)
                {
                    yield return new WaitForEndOfFrame();
                }
                explosion_cooldown -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
    }


    /// <summary>
    /// Builds one force from three parts: a blast that points up near the centre and leans outward
    /// toward the edge, plus a vertical helper and a horizontal helper toward the acquisition bin.
    /// Both helpers grow with the object's distance from the bin, raised to their falloff
    /// exponents.
    /// </summary>
    private void apply_explosion_forces(Vector3 explosion_origin, Rigidbody rigid_body, bool boost_forces)
    {
        Vector3 target_position = rigid_body.position;

        // Calculate explosion direction and falloff
        Vector3 explosion_direction = Vector3.Normalize(target_position - explosion_origin);
        // 0 at the blast centre, 1 at or beyond m_radius; the clamp covers bodies whose position
        // lies outside the sphere although their collider overlaps it.
        float explode_force_percentage_index = Mathf.Clamp01(Vector3.Distance(target_position, explosion_origin) / m_radius);

        // Calculate lob direction
        Vector3 target_origin_direction = new Vector3(MachineManager.CurrentLogic.AcquisitionBinCenterXZ.x, 0, MachineManager.CurrentLogic.AcquisitionBinCenterXZ.y) - target_position;
        float target_origin_distance = target_origin_direction.magnitude;
        target_origin_direction.Normalize();

        // Calculate vertical lob
        float lob_force_percentage_index = m_force_curve.Evaluate(explode_force_percentage_index);
        // Rotates up toward the outward direction by lob × 2π radians without passing it, so a lob
        // of 0 pushes straight up and a large enough lob pushes along the outward direction
        // itself.
        Vector3 vertical_explosion_force = Vector3.RotateTowards(Vector3.up, explosion_direction, lob_force_percentage_index * Mathf.PI * 2f, Mathf.PI / 2f);

        // Calculate lob helper
        Vector3 vertical_helper_force = Vector3.up * Mathf.Pow(target_origin_distance, m_vertical_helper_falloff) * m_vertical_helper_force;
        Vector3 horizontal_helper_force = target_origin_direction * Mathf.Pow(target_origin_distance, m_horizontal_helper_falloff) * m_horizontal_helper_force;

        // Evaluate helper force percentage on angle of explosion force from center (i.e. less horizontal helper force when closer to center)
        Vector2 force_2D = new Vector2(vertical_explosion_force.x, vertical_explosion_force.y);
        Vector2 target_fall_direction_2D = new Vector2(target_origin_direction.x, target_origin_direction.y);
        // (dot + 1) × 0.5 maps the dot product of the two 2D projections from -1..1 onto 0..1. The
        // horizontal helper therefore fades to nothing when they point opposite ways and keeps
        // full strength when they align.
        horizontal_helper_force *= (Vector2.Dot(force_2D, target_fall_direction_2D) + 1) * 0.5f;

        // Calculate explosion forces
        Vector3 explode_force = vertical_explosion_force * m_explosion_power * (1 - lob_force_percentage_index);
        explode_force += vertical_helper_force + horizontal_helper_force;

        if (boost_forces)
        {
            explode_force *= m_initial_explosion_boost;
        }

        // Apply explosion forces
        rigid_body.AddForce(explode_force, ForceMode.Force);
    }

    private void activate_explosion_effects(Vector3 explosion_position)
    {
        // Find already-exisiting effect
        ParticleSystem effect = null;
        foreach (ParticleSystem system in m_explosion_particles)
        {
            // The null check skips pooled effects whose objects were destroyed; a stopped system
            // is free to reuse.
            if (system != null && system.isStopped)
            {
                effect = system;
                break;
            }
        }

        // Instantiate a new effect if necessary
        if (effect == null)
        {
            // Expects the prefab to carry a ParticleSystem on its root object.
            effect = (Object.Instantiate(m_fx_prefab) as GameObject).GetComponent<ParticleSystem>();
            m_explosion_particles.Add(effect);
        }

        // Position and play
        effect.transform.position = explosion_position;
        effect.Play();

        // Play sound
        SoundManager.Instance.play_sound(SoundType.Explosion, 0);
    }

    /////

    private void on_machine_setup_start_listener(Machine machine)
    {
        // Stop coroutines
        this.StopAllCoroutines();

        // Stop effects
        foreach (ParticleSystem system in m_explosion_particles)
        {
            // Stopped systems stay in the pool, so the next activation can reuse them.
            if (system != null && system.isPlaying)
            {
                system.Stop();
            }
        }
    }
}
