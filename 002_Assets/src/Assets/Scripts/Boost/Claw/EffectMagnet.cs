using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/*
 * Represents the magnet claw power up
 */

public class EffectMagnet : MonoBehaviour
{
	#region Constants

	/// <summary>
	/// Low drag while pulled so the magnet force moves objects easily; remove_magnet_effect sets
	/// drag to 2.5 afterwards.
	/// </summary>
	private const float MAGNET_DRAG = 0.01f;

	#endregion

	#region Member Variables

	// Our magnet power up boost instance object
	private BoostMagnetClaw m_boost_magnet_claw = null;

	// Object's we've currently pulled in with our magnet
	private List<WorldObject> m_pulled_objects = new List<WorldObject>();

    // Save data for the number of objects that are being dropped and at what distance from the left we need to release them from the magnet
    private List<float> m_drop_distances = new List<float>();

    // Starting position of this magnet
    private Vector2 m_start_position = MathHelper.VECTOR2_ZERO;

	// Our magnet transform
	private Transform m_transform;

    #endregion

    #region Methods

    /*
	 * Called when the grab animation is triggered to begin the magnet effect
	 */
    public void start_effect()
	{
		// If we're already pulling any objects don't fire off a second magnet effect
		if (PulledObjects.Count > 0)
		{
			// A second start while objects are held would add them again and subscribe the
			// progress listener twice.
			return;
		}

		// Get all the idle objects, in the future we may want to include busy objects if they are following the player
		List<WorldObject> world_objects = GameHelperPC2.get_idle_world_objects();

		// If we don't have any objects to magnet then do nothing
		if (world_objects.Count == 0)
		{
			return;
		}			

		// Sort the world objects by ascending distance from the magnet
		world_objects.Sort(
			delegate(WorldObject x, WorldObject y) 
			{
				// Ascending distance order means the trim below keeps the nearest objects.
				return Vector3.Distance(m_transform.position, x.transform.position).CompareTo(Vector3.Distance(m_transform.position, y.transform.position));
			}
		);

		// Remove any world objects that won't be magnetted by our claw
		for (int i = world_objects.Count - 1; i > BoostMagnetClaw.ObjectsGrabbed - 1; i--)
		{
			// Only indices from ObjectsGrabbed upward are removed, e.g. 7 objects with 3 grabbed
			// removes indices 6 to 3. If ObjectsGrabbed is at least the count, nothing is removed.
			world_objects.RemoveAt(i);
		}

        // Save off our starting position so other objects spawned elsewhere don't mess our calculations up
        m_start_position = MonoBehaviourSingleton<Rope>.Instance.XZ;

        // Added to the rope's remaining raise distance to give the upper bound for drop distances.
        float distance_to_bin = Vector2.Distance(m_start_position, MachineManager.CurrentLogic.RopeLimitBinXZ);

        PulledObjects.AddRange(world_objects);
        
        // For every object we grabbed, reduce its drag to make them easier to move to the bin
        PulledObjects.ForEach(x => 
        {
            apply_magnet_effect(x);
        });

        // Save off the random numbers for the objects that will be dropped along the way
        int objects_to_drop_mid_flight = BoostMagnetClaw.get_random_objects_to_drop();

        // Each entry is a travel distance between MinRaiseDistance and the remaining raise plus
        // the bin distance. It is compared against ClawWaitingData.TotalDistanceTravelled.
        for (int i = 0; i < objects_to_drop_mid_flight; ++i)
        {
            // Determine a random distance from left to drop this guy at
            float distance_to_drop = MathHelperPC2.random_biased_lerp(MonoBehaviourSingleton<Rope>.Instance.MinRaiseDistance, (MonoBehaviourSingleton<Rope>.Instance.DistanceLeftToRaise + distance_to_bin), 2f);

            m_drop_distances.Add(distance_to_drop);
        }

        // Start listening for claw progress events
        ClawLogic.on_grab_progress_changed_event += on_grab_progress_changed_listener;
	}

	/*
	 * Called when releasing the current magnet effect
	 */
	public void stop_effect()
	{
		// If we don't have anything being pulled when we stop such as from the effect being interrupted then do nothing
		if (PulledObjects.Count == 0)
		{
			return;
		}

		// Reset our rigidbody's linear drag from the one we're using for our manget to the non magnetic state
		PulledObjects.ForEach(x => 
		{
            remove_magnet_effect(x);
        });
        
        PulledObjects.Clear();
        m_drop_distances.Clear();

        // Pairs with the subscription at the end of start_effect.
        ClawLogic.on_grab_progress_changed_event -= on_grab_progress_changed_listener;
    }

    /*
	 * Evaluate if our distance is past a value for an extra object to be dropped
	 */
    public void on_grab_progress_changed_listener(ClawWaitingData data)
    {
        // The last pulled object is never dropped mid-flight.
        if (m_drop_distances.Count <= 0 || PulledObjects.Count <= 1)
        {
            return;
        }

        // Walking backwards keeps RemoveAt(i) from skipping entries. The loop stops once one
        // object remains.
        for (int i = m_drop_distances.Count - 1; i >= 0 && PulledObjects.Count > 1; i--)
        {
            if (m_drop_distances[i] <= data.TotalDistanceTravelled)
            {
                // Create a list of weighted objects to remove with 0 weighting towards the first object so we don't end up grabbing anything when there are no other non grabbed options left
                List<WeightedObject> wieghted_objects = new List<WeightedObject>();

                for (int x = 0; x < PulledObjects.Count; x++)
                {
                    if (x == 0)
                    {
                        // Index 0 has zero weight, so the weighted pick can never drop the first
                        // object.
                        wieghted_objects.Add(new WeightedObject(0));
                    }
                    else
                    {
                        wieghted_objects.Add(new WeightedObject(BoostMagnetClaw.get_object_drop_weight(PulledObjects[x])));
                    }
                }

                // Randomly get the object we're droppin' based on the weight of each possible object
                WeightedObject random_object = WeightedObjectHelper.get_random_weighted_entry<WeightedObject>(wieghted_objects);

                // Reference the actual world object by finding its dropped carrier in the list of pulled objects
                WorldObject random_object_dropped = PulledObjects[wieghted_objects.IndexOf(random_object)];

                remove_magnet_effect(random_object_dropped);

                PulledObjects.Remove(random_object_dropped);

                // Each drop distance is used at most once.
                m_drop_distances.RemoveAt(i);
            }
        }
    }

    /* 
     * Apply the rigidbody and magnet settings to a world object
     */
    private void apply_magnet_effect(WorldObject world_object)
    {
        world_object.rigidbody.drag     = MAGNET_DRAG;
        world_object.AcquisitionType    = AcquisitionType.BoostMagnetClaw;
    }

    /*
     * Remove the rigidbody and magnet settings from a world object
     */
    private void remove_magnet_effect(WorldObject world_object)
    {
        // Drag goes to a fixed 2.5, not to the value held before apply_magnet_effect.
        world_object.rigidbody.drag     = 2.5f;
        world_object.AcquisitionType    = AcquisitionType.BoostMagnetClaw;
    }

    #endregion

    #region Monobehaviors

    /*
	 * Update the magnetted objects toward the player
	 */
    private void FixedUpdate()
	{
		// Paused world: no force is applied.
		if (PulledObjects.Count == 0 || Main.IsWorldPaused)
		{
			return;
		}
			
		// We have a list of objects in the range of the player, pull them towards the client
		for (int i = 0; i < PulledObjects.Count; i++)
		{
			// Acceleration grows with the offset and ignores mass, e.g. 2 units away with strength
			// 5 gives 10 units/s² toward the magnet.
			PulledObjects[i].rigidbody.AddForce((m_transform.position - PulledObjects[i].transform.position) * BoostMagnetClaw.MagnetStrength, ForceMode.Acceleration);
		}
	}

    /*
	 * Setup and defaults
	 */
    private void Awake()
	{
		m_transform = transform;
	}

	#endregion

	#region Properties

	/*
	 * Get a reference to the boost magnet claw instance object
	 */
	private BoostMagnetClaw BoostMagnetClaw
	{
		get
		{
			if (m_boost_magnet_claw == null)
			{
				// Resolved on first use and cached once non-null.
				m_boost_magnet_claw = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(BoostType.MagnetClaw) as BoostMagnetClaw;
			}

			return m_boost_magnet_claw;
		}
	}

	/*
	 * Returns if we're currently running with a magnet power up
	 */
	public bool IsActive
	{
		get
		{
			// Reads the field, not the property, so this is false until BoostMagnetClaw has been
			// read at least once.
			return m_boost_magnet_claw != null && m_boost_magnet_claw.IsActive;
		}
	}

	/*
	 * The list of objects currently magnetted
	 */
	public List<WorldObject> PulledObjects
	{
		get
		{
			return m_pulled_objects;
		}
	}

	#endregion
}
