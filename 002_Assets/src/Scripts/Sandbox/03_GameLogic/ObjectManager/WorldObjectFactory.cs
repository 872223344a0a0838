/*
 * Creates, pools, spawns and saves the physical objects that stand for prize and capsule loot in
 * the current machine. A spawn request takes an object from a pool keyed by resource ID, or
 * instantiates the prefab if that pool is empty. The object is parked inactive in both
 * SpawnedObjects and a spawn queue, and a coroutine later releases queued objects one per
 * interval. Collecting an object returns it to its pool and may trigger a new wave, which is gated
 * by a population threshold. Per-machine state is written to SaveSystem under indexed keys when
 * the machine changes, and read back when a machine becomes current.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using RenroRio.Utility;

/// <summary>
/// Singleton class that handles loading/acquiring/creating/releasing
/// world objects.  There should only be one instance of this class
/// at anytime and it should be persisted between scenes.
/// </summary>
[RequireComponent(typeof(SpawnLogic))]
public class WorldObjectFactory : MonoBehaviourSingleton<WorldObjectFactory>
{
	/******** Event Subscription *************************/
	public static event Action<WorldObject> on_object_spawned_event = null;
	/// <summary>
	/// Raised by acquire after the object is already back in its pool, so subscribers get an
	/// inactive object parked at POOL_POSITION.
	/// </summary>
	public static event Action<WorldObject> on_world_object_collected_event = null;
	/// <summary>
	/// Raised at the end of load_world_objects, after the saved objects for the current machine
	/// have been rebuilt.
	/// </summary>
	public static event Action on_objects_loaded_event = null;
	
	[SerializeField] private Shader m_shader_low_end_device = null;
	
	/********* Inspector Data *****************************/
	[SerializeField] private int m_spawning_unlock_acquire_count = 0; //prevents spawning until number of acquired loot = this
	/// <summary>
	/// Weights used by get_population_value; loot that is neither a prize nor a capsule weighs 0.
	/// </summary>
	[SerializeField] private int m_population_capsule_value = 0;		//value of the capsule when considering max number of spawned objects
	[SerializeField] private int m_population_prize_value = 0;		//value of the prize when considering max number of spawned objects
	/// <summary>
	/// The threshold is only checked before a wave starts, so one wave can push the total past it.
	/// Example: prize value 2, capsule value 1, threshold 10, three prizes spawned and one capsule
	/// queued gives 7, so a full wave still spawns.
	/// </summary>
	[SerializeField] private int m_population_spawn_threshold = 0;	//new spawns will not occur if current spawned objects is >= spawn queue exceeds this value.
	/// <summary>
	/// Both bounds are inclusive; spawn_wave adds 1 to the max because
	/// UnityEngine.Random.Range(int, int) excludes its upper bound.
	/// </summary>
	[SerializeField] private int m_spawn_wave_min = 0;
	[SerializeField] private int m_spawn_wave_max = 0;				
	/// <summary>
	/// The queue coroutine waits this long after releasing each object, including the last one. A
	/// wave of three therefore keeps the coroutine busy for about three intervals.
	/// </summary>
	[SerializeField] private float m_spawn_wave_interval = 0.0f;		//number of seconds between spawn waves
	
	[SerializeField] private GameObject m_rare_spawn_fx_prefab = null;
	/// <summary>
	/// Seconds between starting the rare effect and activating the object.
	/// </summary>
	[SerializeField] private float m_rare_spawn_fx_delay = 0.0f;
	[SerializeField] private TemporaryDragEffect.Options m_rare_spawn_effect_settings = new TemporaryDragEffect.Options(){};
	
	/******** Read-only Properties **********************/
	public List<WorldObject> SpawnedObjects { get { return(m_spawned_objects); } private set{ m_spawned_objects = value;} }
	
	/****** Member Variables and Properties ******/
	private readonly static Bounds WORLD_OBJECT_BOUNDS = new Bounds(MathHelper.VECTOR3_ZERO, new Vector3(100f, 100f, 100f));
	/// <summary>
	/// Parking spot for pooled, inactive objects.
	/// </summary>
	private readonly static Vector3 POOL_POSITION = new Vector3(0f, 100f, 0f);
	
	private SpawnLogic m_spawn_logic = null;
	private Transform m_transform = null;
	/// <summary>
	/// Queued objects still to be released by the running coroutine; further process_spawn_queue
	/// calls add to it instead of starting a second loop.
	/// </summary>
	private int m_spawn_queue_count = 0;
    /// <summary>
    /// True while process_spawn_queue_coroutine's loop is running; it guards against two loops
    /// draining the queue at once.
    /// </summary>
    private bool m_spawn_queue_processing = false;
	
	/// <summary>
	/// Pools are keyed by ResourceID.ID, so one pooled object can be reused for any loot with the
	/// same resource; its LootReference is overwritten on reuse.
	/// </summary>
	private Dictionary<int, List< WorldObject>> m_pool_objects = new Dictionary<int, List<WorldObject>>(); //keys: LootBase.LootID, values: List of WorldObject
	private List<ParticleSystem> m_pool_spawn_fx_rare = new List<ParticleSystem>();

	/// <summary>
	/// Queued objects are added here before they are activated, so this list also holds inactive,
	/// not-yet-released objects.
	/// </summary>
	private List<WorldObject> m_spawned_objects = new List<WorldObject>(100); //objects spawned to be grabbed by player.
	private Queue<WorldObject> m_spawn_queue = new Queue<WorldObject>();	//Objects that are waiting to be spawned.
	
	
	public int GrabsUntilCapsuleMysterReward { get { return( m_spawn_logic.GrabsUntilCapsuleMysteryReward); } }
	
	
	/******* Public Functions *************************************/
	public void on_world_setup()
	{
		// m_spawn_logic is assigned in Awake, so this must run after Awake.
		m_spawn_logic.on_world_setup(); //init the spawn logic
		
		MachineManager.on_machine_changed_event += on_machine_changed_listener;
		Main.on_world_pause_event += on_world_pause_listener;
		Main.on_world_unpause_event += on_world_unpause_listener;
	}
	
	/// <summary>
	/// Returns null if there is no current machine logic, the loot is null, or no object could be
	/// produced.
	/// </summary>
	public WorldObject spawn(LootBase loot, SpawnSource source, bool process_queue)
	{
		return(spawn_world_object(loot, source, process_queue));
	}
	
	public void spawn_random(SpawnSource source, bool process_queue)
	{
		// The spawn logic may return null, in which case nothing is queued.
		LootBase loot = m_spawn_logic.request_random_loot();

		if(loot == null)
		{
			return;
		}

		spawn_world_object(loot, source, process_queue);
	}
	
	/// <summary>
	/// Returns the chosen loot even if spawn_world_object then failed to produce an object; it
	/// returns null only when no loot was chosen.
	/// </summary>
	public LootBase spawn_random<T>(SpawnSource source, bool process_queue) where T : LootBase
	{
		LootBase loot = m_spawn_logic.request_random_loot<T>();

		if(loot != null)
		{
			spawn_world_object(loot, source, process_queue);
		}

		return(loot);
	}
	
	public void acquire(WorldObject world_object)
	{
		if(world_object == null)
		{
			return;
		}

		if(world_object.LootReference != null)
		{
			// Flyoff acquisitions report the machine's flyoff origin, not the object's position,
			// to the loot.
			Vector3 screen_position = (world_object.AcquisitionType == AcquireType.Flyoff ? MachineManager.CurrentLogic.FlyoffOrigin.screen_position() : world_object.ScreenPosition);
			Vector3 world_acquire_position = (world_object.AcquisitionType == AcquireType.Flyoff ? MachineManager.CurrentLogic.FlyoffOrigin.position : world_object.Position );

			world_object.LootReference.on_acquisition(world_object.AcquisitionType, screen_position, world_acquire_position, world_object.GrabsElapsed);
		}
		
		// Pooling happens before the event, so the object is already inactive and out of
		// SpawnedObjects when listeners run.
		return_to_pool(world_object);
		
		if(on_world_object_collected_event != null)
		{
            on_world_object_collected_event(world_object);
		}

		// Every collection tries to refill the machine; spawn_wave applies the unlock and
		// population checks.
		spawn_wave();		
	}
	
	/// <summary>
	/// Requires a non-null LootReference, because the pool key is read from its ResourceID.
	/// Removing an object that is not in SpawnedObjects is a no-op for the list, but the object is
	/// still pooled.
	/// </summary>
	public void return_to_pool(WorldObject world_object)
	{
		if(world_object == null)
		{
			return;
		}
		
		SpawnedObjects.Remove(world_object);
		
		List<WorldObject> pool_list = null;
		int id = world_object.LootReference.ResourceID.ID;
		
		if(m_pool_objects.TryGetValue( id, out pool_list) == false)
		{
			pool_list = new List<WorldObject>();
			m_pool_objects[id] = pool_list;
		}
		
		pool_list.Add(world_object);
		world_object.reset_materials();
		// Velocity is cleared so a reused object does not carry momentum into its next spawn.
		world_object.rigidbody.velocity = MathHelper.VECTOR3_ZERO;
		world_object.gameObject.SetActive(false);
		world_object.Position = WorldObjectFactory.POOL_POSITION;
	}
	
	public void spawn_wave()
	{
		if(Statistics.NumLootAquired < m_spawning_unlock_acquire_count)
		{//prevent spawning until requisite amount of loot is acquired.
			return;
		}

		if(get_population_value(SpawnedObjects) + get_population_value(m_spawn_queue) < m_population_spawn_threshold)
		{
			// Example: min 2, max 4 gives a count of 2, 3 or 4.
			int spawn_count = UnityEngine.Random.Range(m_spawn_wave_min, m_spawn_wave_max+1);
			
            for (int i = 0; i < spawn_count; ++i)
            {
                // Objects are only queued here, and the whole wave is handed to the coroutine once
                // below. If some requests yield no loot, fewer objects are queued than
                // spawn_count, and the coroutine stops when the queue runs dry.
                spawn_random(SpawnSource.Normal, process_queue: false);
            }
            process_spawn_queue(spawn_count);
		}				
	}

	/// <summary>
	/// Compares loot by reference, not by ID.
	/// </summary>
	public bool is_loot_queued(LootBase target)
	{	
		foreach(WorldObject world_object in m_spawn_queue)
		{
			if(world_object.LootReference == target)
			{
				return(true);
			}
		}
		
		return(false);
	}

	//is there an object in SpawnedObjects that is type T or includs the spawnQueue
	public bool is_spawned<T>(bool include_queue) where T : LootBase
	{	
		//short-circuit if a match is found in SpawnedObjects
		if(SpawnedObjects.Find( x => x.LootReference.GetType() == typeof(T)) != null)
		{
			// The match is on the exact runtime type, so loot of a subclass of T is not counted
			// here. The debug collector below uses "is" and does count it.
			return(true);
		}

		if(include_queue == false)
		{
			return(false);
		}
		
		//Optionally check if match is found in queue
		if(Array.Find(m_spawn_queue.ToArray(), x => x.LootReference.GetType() == typeof(T)) != null)
		{
			return(true);
		}
		
		return(false);
	}

	/// <summary>
	/// Queued objects are also in SpawnedObjects, so they are destroyed here too. m_spawn_queue
	/// itself is not emptied; load_world_objects clears it before calling this.
	/// </summary>
	public void clear_all_world_objects()
	{				
		foreach(WorldObject world_object in SpawnedObjects)
		{
			UnityEngine.Object.Destroy(world_object.gameObject);
		}
		
		SpawnedObjects.Clear();
	
		//clear from pool
		foreach(KeyValuePair<int, List<WorldObject> > pool_pair in m_pool_objects)
		{
			foreach(WorldObject world_object in pool_pair.Value)
			{
				UnityEngine.Object.Destroy(world_object.gameObject);
			}
		}
		
		m_pool_objects.Clear();
	}

	/// <summary>
	/// With these attributes, calls to this method compile away unless UNITY_EDITOR or DEBUG is
	/// defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	[System.Diagnostics.Conditional("DEBUG")]
	public void debug_collect_random_spawned_object()
	{
		acquire(SpawnedObjects.get_random_entry());
	}
	
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	[System.Diagnostics.Conditional("DEBUG")]
	public void debug_collect_random_spawned_object<T>() where T : LootBase
	{
		acquire(SpawnedObjects.FindAll(x => x.LootReference is T).get_random_entry());
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	[System.Diagnostics.Conditional("DEBUG")]
	public void debug_collect(string id)
	{
		foreach(WorldObject world_object in SpawnedObjects)
		{
			if(world_object.LootReference.UniqueID == id)
			{
				acquire(world_object);
				// The return is required: acquire removes the object from SpawnedObjects, and
				// continuing the foreach over the changed list would throw.
				return;
			}
		}
	}

	//load spawned objects and spawn queue
	public void load_world_objects(MachineType machine_type)
	{
		if(machine_type != MachineManager.CurrentMachineType)
		{//Only load spawned objects for the current machine
			return;
		}
		
		// Stops the queue loop and any rare spawn sequence still waiting on its delay, which is
		// why the queue counters are reset right after.
		StopAllCoroutines();
		
		m_spawn_queue_count = 0;
        m_spawn_queue_processing = false;
		m_spawn_queue.Clear();

		clear_all_world_objects();		
		load_spawned_objects(machine_type);
		
		if(on_objects_loaded_event != null)
		{
			on_objects_loaded_event();
		}
	}
	
	public void save()
	{
		// Only the current machine is saved; the Main machine is skipped inside.
		save_spawned_objects(MachineManager.CurrentMachineType);
	}
	
	//Save the world object data for a specific machine (for scene transitions)
	public void save_spawned_objects(MachineType type, WorldObjectSaveData[] world_object_data)
	{
		int i = 0;
		int count = world_object_data.Length;
		
		for(i = 0; i < count; ++i)
		{
			WorldObjectSaveData.save_data( get_save_key_base( type, i), world_object_data[i] );
		}
		
		SaveSystem.set_int( get_spawned_object_count_save_key(type), count );
	}
	
	
	/********** Private and Protected Functions ***********************/

	private void save_spawned_objects(MachineType type)
	{		
		// The Main machine never saves world objects.
		if(type == MachineType.Main)
		{
			return;
		}
		
		// Separate from i, so skipped objects leave no gaps in the saved indices.
		int index = 0;
		int count = SpawnedObjects.Count;
		
		for(int i = 0; i < count; ++i)
		{
			WorldObject world_object = SpawnedObjects[i];
			
			// WORLD_OBJECT_BOUNDS is a 100-unit cube centred at the origin, so an object more than
			// 50 units from it on any axis is not saved.
			if(world_object == null || WORLD_OBJECT_BOUNDS.Contains( world_object.transform.position) == false)
			{//only save objects that are within the machine
				continue;	
			}
				
			WorldObjectSaveData.save_data( get_save_key_base(type, index), world_object.SaveData );
			index++;
		}
		
		SaveSystem.set_int( get_spawned_object_count_save_key(type), index );
	}
	
	private void load_spawned_objects(MachineType machine_type)
	{
		// A machine with no saved count loads nothing.
		int count = SaveSystem.get_int( get_spawned_object_count_save_key(machine_type), 0 );
			
		string save_key_base = null;
		
		for(int i = 0; i < count; ++i)
		{
			save_key_base = get_save_key_base(machine_type, i);
			
			WorldObjectSaveData save_data = WorldObjectSaveData.load_data(save_key_base);
			
			if(save_data == null)
			{
				continue;
			}
			
			WorldObject world_object = load_object_save_data(save_key_base, save_data);
			
			if(world_object == null)
			{
				continue;
			}

			SpawnedObjects.Add(world_object);
		}
	}
	
	private WorldObject load_object_save_data(string save_key_base, WorldObjectSaveData data)
	{
		LootBase loot = null;
		
		// An Invalid manager type, which load_data returns when nothing was stored, leaves loot
		// null, so the entry is skipped.
		if(data.Manager == WorldObjectSaveData.ManagerType.Prize)
		{
			loot = PrizeManager.Instance.get_current_prize(data.ID);
		}
		else if(data.Manager == WorldObjectSaveData.ManagerType.Capsule)
		{
			loot = CapsuleManager.Instance.get_current_capsule(data.ID);
		}
		
		if( loot == null)
		{
			return(null);
		}
		
		//valid loot object, fabricate a world object
		WorldObject world_object = request_world_object(loot, true);
		
		if(world_object == null)
		{
			return(null);
		}
		
		world_object.apply_data(data);

		world_object.transform.parent = m_transform;

		return(world_object);
	}
	
	
	private WorldObject spawn_world_object(LootBase loot, SpawnSource source, bool process_queue)
	{				
		if(MachineManager.CurrentLogic == null || loot == null)
		{
			return(null);
		}
		
		WorldObject world_object = request_world_object(loot);
		
		if(world_object == null)
		{
			return(null);
		}
			
		SpawnedObjects.Add(world_object);
		world_object.Parent = m_transform;
		// Tutorial spawns use a fixed position; all other sources use a random point in the spawn
		// area.
		world_object.Position = (source == SpawnSource.Tutorial ? MachineManager.CurrentLogic.SpawnArea.TutorialPosition : MachineManager.CurrentLogic.SpawnArea.get_random_spawn_position());		
		world_object.transform.eulerAngles = MathHelper.VECTOR3_ZERO;
        world_object.transform.localScale = MathHelper.VECTOR3_ONE;
		// Kept inactive until spawn_sequence_coroutine releases it from the queue.
		world_object.gameObject.SetActive(false);	
		world_object.SpawnSource = source;

		m_spawn_queue.Enqueue(world_object);
		
		if(process_queue)
		{
			// Without process_queue, the object waits in the queue until someone calls
			// process_spawn_queue.
			process_spawn_queue();
		}	

		return(world_object);
	}
	
	private WorldObject request_world_object(LootBase loot, bool loading = false)
	{
		WorldObject world_object = null;
		
		if(!loading)
		{
			List<WorldObject> pool_list = null;
			
			if(m_pool_objects.TryGetValue(loot.ResourceID.ID, out pool_list) == false)
			{
				pool_list = new List<WorldObject>();
				m_pool_objects[loot.ResourceID.ID] = pool_list;
			}
			
			// The first pooled entry is reused. It keeps the name from its first instantiation and
			// is not passed to evaluate_shader again.
			if(pool_list.Count > 0)
			{
				world_object = pool_list[0];
				pool_list.RemoveAt(0);
				world_object.LootReference = loot;
				return(world_object);
			}			
		}

		GameObject prefab_obj = ResourceManager.load_prefab(loot.ResourceID);
		
		if(prefab_obj == null)
		{
			return(null);
		}
		
		GameObject world_object_obj = UnityEngine.Object.Instantiate(prefab_obj) as GameObject;
		
		world_object = world_object_obj.GetComponent<WorldObject>();
		
		if(world_object == null)
		{
			return(null);
		}

		evaluate_shader(world_object);
		
		world_object.LootReference = loot;
		// Freshly instantiated objects are named after the loot's UniqueID.
		world_object.name = loot.UniqueID;
		
		return(world_object);
	}

	void evaluate_shader(WorldObject world_object)
	{
	}

	private void process_spawn_queue(int? num_objects = null)
	{
		// Without an argument, the coroutine is asked to release everything currently queued.
		if(num_objects.HasValue == false)
		{
			num_objects = m_spawn_queue.Count;
		}

		StartCoroutine(process_spawn_queue_coroutine( num_objects.Value));
	}

	private IEnumerator process_spawn_queue_coroutine(int num_objects)
	{
		// StartCoroutine runs this synchronously up to the first yield, so the count grows before
		// the running check. A second call while a loop is active only adds to the count. Example:
		// three left from one wave plus a new wave of two gives 5 for the same loop.
		m_spawn_queue_count += num_objects;

		if(m_spawn_queue_processing)
		{//queue is already being processed; we don't need to start a new coroutine
			yield break;
		}
		
		m_spawn_queue_processing = true;

		while(m_spawn_queue_count > 0)
		{
			// While paused, the loop waits frame by frame without releasing or counting anything.
			if(Main.IsWorldPaused)
			{
				yield return new WaitForEndOfFrame();
				continue;
			}
			if(m_spawn_queue.Count == 0)
			{
				break;
			}
			
			WorldObject world_object = m_spawn_queue.Dequeue();

			if(world_object == null)
			{
				// Null entries are skipped without decrementing the count; the empty-queue check
				// still ends the loop.
				continue;
			}
			
			m_spawn_queue_count--;
			StartCoroutine(spawn_sequence_coroutine(world_object));
			
			yield return new WaitForSeconds(m_spawn_wave_interval);
		}
		
		// Resets the count even when the loop ended because the queue emptied with count
		// remaining, so stale counts do not carry into the next run.
		m_spawn_queue_count = 0;
        m_spawn_queue_processing = false;
	}

	private IEnumerator spawn_sequence_coroutine(WorldObject world_object)
	{
		TemporaryDragEffect effect = null;
		
		if(MachineManager.CurrentMachine.is_rare(world_object.LootReference))
		{
			// The effect is placed at the object's parked spawn position, which spawn_world_object
			// set before queuing.
			ParticleSystem fx = get_rare_spawn_fx();
			fx.transform.position = world_object.transform.position;	
			fx.Play();
			SoundManager.Instance.play_sound(SoundType.RareItemSpawned, 0f);

			yield return new WaitForSeconds(m_rare_spawn_fx_delay);
			
			//add a temporary drag component to prevent physics jitter
			effect = world_object.gameObject.AddComponent<TemporaryDragEffect>();
		}
		
		world_object.gameObject.SetActive(true);
		
		
		if(effect != null)
		{
			effect.play(m_rare_spawn_effect_settings);
		}
		
		if(on_object_spawned_event != null)
		{
            on_object_spawned_event(world_object);
		}		
	}

	/// <summary>
	/// Returns a pooled rare-spawn effect whose root and all its children have stopped, or
	/// instantiates a new one and adds it to the pool. GetComponentsInChildren also returns the
	/// root system itself. The prefab needs a ParticleSystem on its root.
	/// </summary>
	private ParticleSystem get_rare_spawn_fx()
	{
		int i = 0;
		int count = m_pool_spawn_fx_rare.Count;
		
		//search pool for available particle system
		for(i = 0; i < count; ++i)
		{
			if(m_pool_spawn_fx_rare[i].isPlaying == true)
			{
				continue;
			}
			
			//parent fx contains child fx, so we have to check the children
			ParticleSystem[] sub_fx = m_pool_spawn_fx_rare[i].GetComponentsInChildren<ParticleSystem>();
			int child_count = sub_fx.Length;
			int child_playing_count = 0;
			for(int child = 0; child < child_count; ++child)
			{
				if( sub_fx[child].isPlaying )
				{
					child_playing_count++;	
				}
			}
			
			if(child_playing_count == 0)
			{
				return(m_pool_spawn_fx_rare[i]);
			}
		}
		
		//no active system was found, so create a new one.
		ParticleSystem new_fx =  (UnityEngine.Object.Instantiate( m_rare_spawn_fx_prefab ) as GameObject).GetComponent<ParticleSystem>();
		new_fx.transform.parent = m_transform;
		m_pool_spawn_fx_rare.Add(new_fx);
		return(new_fx);
	}
		
	/// <summary>
	/// Takes a non-generic IEnumerable so both the list and the queue can be passed; foreach casts
	/// each element to WorldObject.
	/// </summary>
	private int get_population_value(IEnumerable world_objects)
	{
		int population_value = 0;
		
		foreach(WorldObject world_object in world_objects)
		{
			if(world_object.LootReference is LootPrize)
			{
				population_value += m_population_prize_value;
			}
			else if(world_object.LootReference is LootCapsule)
			{
				population_value += m_population_capsule_value;

			}
		}
		
		return( population_value );
	}
	
	
	private void on_machine_changed_listener(MachineType previous, MachineType current)
	{	
		//we're leaving a machine, so save the spawned objects manually
		save_spawned_objects(previous);
		// load_world_objects only proceeds if current equals MachineManager.CurrentMachineType.
		load_world_objects(current);
	}
	
	private void on_world_pause_listener()
	{
		// Sleeping bodies keep their velocity but stop simulating until WakeUp on unpause.
		SpawnedObjects.ForEach(x => x.rigidbody.Sleep());
	}
	
	private void on_world_unpause_listener()
	{
		SpawnedObjects.ForEach(x => x.rigidbody.WakeUp());
	}
	
	private string get_save_key_base(MachineType type, int index)
	{
		// The index is zero-padded to three digits: index 7 gives the machine base followed by
		// "WorldObject[007]::". Indices of 1000 or more produce four digits.
		return( Machine.get_save_key_base(type) + "WorldObject[" + index.ToString("000") + "]::" );
	}
	
	private string get_spawned_object_count_save_key(MachineType type)
	{
		return( Machine.get_save_key_base(type) + "SpawnedWorldObjectCount" );
	}

	/***** Overrides Functions *****************************************/
	
		
	void Awake()
	{
		// Set here so Instance exists before any other object's Start or setup code uses it.
		Instance = this; 
		m_transform = this.transform;
		m_spawn_logic = this.GetComponent<SpawnLogic>();	
	}
	
}
/**** Subordinate Classes ****************************************/
[Serializable]
public class WorldObjectSaveData
{
	/// <summary>
	/// Invalid is the default returned by load_data when no manager was stored.
	/// </summary>
	public enum ManagerType { Invalid=0, Prize, Capsule }
	
	
	public ManagerType Manager;
	public string ID;							//all objects will at least have an ID for grabbing the appropriate loot from its manager
	public Vector3 Position			= MathHelper.VECTOR3_ZERO;			//MachineObjects optionally have a position and rotation in the world
	public Vector3 Rotation			= MathHelper.VECTOR3_ZERO;
	public Vector3 Velocity			= MathHelper.VECTOR3_ZERO;
	public int GrabsElapsed = 0;
	
	public WorldObjectSaveData(){}
	
	public WorldObjectSaveData(WorldObject obj)
	{			
		// Any loot that is not a LootPrize is recorded as a Capsule.
		Manager = (obj.LootReference is LootPrize ? WorldObjectSaveData.ManagerType.Prize : WorldObjectSaveData.ManagerType.Capsule);
		ID = obj.LootReference.UniqueID;
		
		Transform transform = obj.transform;
		Position = transform.position;
		Rotation = transform.rotation.eulerAngles;
		Velocity = obj.rigidbody.velocity;
		GrabsElapsed = obj.GrabsElapsed;
	}

	public static void save_data(string save_key_base, WorldObjectSaveData data)
	{
		// An empty key or null data writes nothing.
		if(string.IsNullOrEmpty(save_key_base))
		{
			return;
		}
		
		if(data == null)
		{
			return;
		}
		
		SaveSystem.set_enum(get_world_object_manager_save_key(save_key_base), data.Manager);
		SaveSystem.set_string(get_world_object_id_save_key(save_key_base), data.ID );
		
		// Position and rotation are stored by SaveSystem helpers under the base key itself, not
		// under a suffixed key.
		SaveSystem.set_position( save_key_base, data.Position );
		SaveSystem.set_rotation( save_key_base, data.Rotation );
		SaveSystem.set_vector3(get_velocity_save_key(save_key_base), data.Velocity );
		SaveSystem.set_int(get_grabs_elapsed_save_key(save_key_base), data.GrabsElapsed );
	}
	
	public static WorldObjectSaveData load_data(string save_key_base)
	{
		if(string.IsNullOrEmpty(save_key_base))
		{
			return(null);
		}
		
		// Never returns null for a non-empty key. Missing entries come back with defaults such as
		// ManagerType.Invalid, which load_object_save_data then rejects.
		return(new WorldObjectSaveData()
		{
			Manager	=	SaveSystem.get_enum(get_world_object_manager_save_key(save_key_base), WorldObjectSaveData.ManagerType.Invalid ),
			ID		=	SaveSystem.get_string(get_world_object_id_save_key(save_key_base), null ),
			Position	=	SaveSystem.get_position( save_key_base),
			Rotation	=	SaveSystem.get_rotation( save_key_base),
			Velocity	=	SaveSystem.get_vector3(get_velocity_save_key(save_key_base)),
			GrabsElapsed =	SaveSystem.get_int(get_grabs_elapsed_save_key(save_key_base), 0 )
		});
	}
	
	/// <summary>
	/// Each field gets its own suffix appended to the per-object base key from get_save_key_base.
	/// </summary>
	private static string get_world_object_manager_save_key(string save_key_base)
	{
		return(save_key_base + "WorldObjectManager" );
	}
	
	private static string get_world_object_id_save_key(string save_key_base)
	{
		return(save_key_base + "WorldObjectID" );
	}
	
	private static string get_velocity_save_key(string save_key_base)
	{
		return(save_key_base + "Velocity");
	}
	
	private static string get_grabs_elapsed_save_key(string save_key_base)
	{
		return(save_key_base + "GrabsElapsed");
	}
}
