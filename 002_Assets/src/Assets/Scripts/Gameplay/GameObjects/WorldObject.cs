/*
 * A physics-driven object in the world that links itself to a loot item and a spawn source. It
 * counts the grab attempts that pass while it is active, and it highlights itself while a collider
 * on the Targeter layer overlaps it. Awake caches the components and subscribes to the
 * grab-attempt event, and OnDestroy unsubscribes so the static event stops calling a destroyed
 * object. Highlighting swaps the first default material for the targeted material in the
 * renderer's shared materials, and untarget swaps it back. SaveData and apply_data carry position,
 * rotation, velocity and the grab count into and out of a save record.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class WorldObject : MonoBehaviour
{
    public const float DEFAULT_DRAG = 2.5f;

    public static event Action<WorldObject> on_world_object_targeted_event;
    
    [SerializeField]
	private Material m_targeted_material = null;
	
	private MeshRenderer m_mesh = null;
	/// <summary>
	/// Holds only the first shared material found in Awake, so reset_materials drops any materials
	/// added later.
	/// </summary>
	private Material[] m_default_materials = null;
	
	private Collider m_collider = null;
	private Rigidbody m_rigidbody = null;
	private Transform m_transform = null;
	
	[SerializeField]
	private Vector3 m_center_of_mass_override = MathHelper.VECTOR3_ZERO;
	
	public LootBase LootReference { get; set; }
	public SpawnSource SpawnSource { get; set; }
	public AcquisitionType AcquisitionType { get; set; }

	public int GrabsElapsed { get; private set; }
		
	public Collider Collider
	{
		get
		{
			return m_collider;
		}
	}
	
	public Vector3 Position
	{
		get
		{
			return m_transform.position;
		}
		set
		{
			m_transform.position = value;
		}
	}
	
	public Vector2 ScreenPosition
	{
		get
		{
			// Prizes pass an offset of minus the collider's half height on y, so the point is
			// taken lower than the transform. Other loot passes a zero offset.
			return GameHelperPC2.screen_position(m_transform, -new Vector3(0.0f, LootReference is LootPrize ? m_collider.bounds.extents.y : 0.0f, 0.0f));
		}
	}
	
	public Transform Parent
	{
		get
		{
			return m_transform.parent;
		}
		set
		{
			m_transform.parent = value;
		}
	}

	public bool IsKinematic
	{
		get
		{
			return m_rigidbody.isKinematic;
		}
		set
		{
			m_rigidbody.isKinematic = value;
		}
	}
	
	public Vector3 Velocity
	{
		get
		{
			return m_rigidbody.velocity;
		}
		set
		{
			m_rigidbody.velocity = value;
		}
	}
	
	public List<Material> SharedMaterials
	{
		get
		{
			// Returns a new list on each call, so callers must assign it back through the setter
			// for changes to reach the renderer.
			return new List<Material>(m_mesh.sharedMaterials);
		}
		set
		{
			m_mesh.sharedMaterials = value.ToArray();
		}
	}
	
	public int MeshLayer
	{
		get
		{
			return m_mesh.gameObject.layer;
		}
		set
		{
			m_mesh.gameObject.layer = value;
		}
	}
	
	public bool IsTargeted
	{
		get
		{
			return SharedMaterials.Contains(m_targeted_material);
		}
	}
	
	public WorldObjectSaveData SaveData
	{
		get
		{
			return new WorldObjectSaveData(this);
		}
	}
	
	public void apply_data(WorldObjectSaveData data)
	{
		if (data == null)
		{
			return;
		}
		
		m_transform.position = data.Position;
		m_transform.rotation = Quaternion.Euler(data.Rotation);
		m_transform.rigidbody.velocity = data.Velocity;
		GrabsElapsed = data.GrabsElapsed;
	}
	
	public void add_material(Material material)
	{
		List<Material> shared_materials = SharedMaterials;
		
		if (!shared_materials.Contains(material))
		{
			shared_materials.Add(material);
			SharedMaterials = shared_materials;
		}
	}
	
	public void remove_material(Material material)
	{
		List<Material> shared_materials = SharedMaterials;
		
		if (shared_materials.Contains(material))
		{
			shared_materials.Remove(material);
			SharedMaterials = shared_materials;
		}	
	}
	
	public void swap_material(Material target, Material replacement)
	{
		List<Material> shared_materials = SharedMaterials;
		
		// Only the first matching slot is replaced, and the list is written back even when nothing
		// matched.
		for (int i = 0; i < shared_materials.Count; i++)
		{
			if (shared_materials[i] == target)
			{
				shared_materials[i] = replacement;
				break;
			}
		}
		
		SharedMaterials = shared_materials;
	}
	
	public void reset_materials()
	{
		m_mesh.sharedMaterials = m_default_materials;
	}
	
	public void on_grab_attempts_changed_listener(int delta)
	{
		// activeSelf checks only this GameObject's own flag, so attempts still count while a
		// disabled parent hides it.
		if (gameObject.activeSelf)
		{
			GrabsElapsed += delta;
		}
	}
	
	public void untarget()
	{
		swap_material(m_targeted_material, m_default_materials[0]);
	}

	private void target()
	{
		swap_material(m_default_materials[0], m_targeted_material);
		
		if (on_world_object_targeted_event != null)
		{
			on_world_object_targeted_event(this);
		}
	}
	
	private void OnTriggerEnter(Collider trigger)
	{
		int trigger_layer = trigger.gameObject.layer;
		
		if (trigger_layer == LayerDefinitions.Targeter)
		{
			target();
		}
	}
	
	private void OnTriggerExit(Collider trigger)
	{
		int trigger_layer = trigger.gameObject.layer;
		
		if (trigger_layer == LayerDefinitions.Targeter)
		{
			untarget();
		}
	}
	
	private void OnDestroy()
	{
		Statistics.on_grab_attempts_changed_event -= on_grab_attempts_changed_listener;
	}
	
	private void Awake()
	{
		m_transform = transform;
		m_collider = GetComponent<Collider>();
		m_rigidbody = GetComponent<Rigidbody>();
		m_mesh = GetComponentInChildren<MeshRenderer>();
		m_default_materials = new Material[]
		{
			m_mesh.sharedMaterial
		};
        // The override replaces the automatically computed center of mass, and the zero default
        // puts it at the local origin.
        m_rigidbody.centerOfMass = m_center_of_mass_override;
        m_rigidbody.drag = DEFAULT_DRAG;
		AcquisitionType = AcquisitionType.ClawGrab;
		
		Statistics.on_grab_attempts_changed_event += on_grab_attempts_changed_listener;
	}
}
