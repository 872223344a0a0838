/*
 * Picks random world positions for spawning inside two rectangular zones that Awake builds from
 * the machine and bin areas. Each zone's weight is its area scaled by 10000 and truncated to an
 * int, and WeightedObjectHelper chooses a zone from these weights. A point is then drawn with
 * Random.Range inside the chosen zone.
 */
using UnityEngine;

public class SpawnArea : MonoBehaviour
{
	[SerializeField] 
	public SpawnAreaData m_machine_area = null;
	
	[SerializeField] 
	public SpawnAreaData m_bin_area = null;

    [SerializeField]
    public Transform m_tutorial_position = null;

	private SpawnZone[] m_spawn_zones = null;

    public SpawnAreaData MachineArea
    {
        get
        {
            return m_machine_area;
        }
    }

    public SpawnAreaData BinArea
    {
        get
        {
            return m_bin_area;
        }
    }

    public Vector3 TutorialPosition
    {
        get
        {
            return m_tutorial_position.position;
        }
    }

	private Vector3 m_position = MathHelper.VECTOR3_ZERO;

    public Vector3 get_random_spawn_position()
    {
		SpawnZone spawn_zone = WeightedObjectHelper.get_random_object<SpawnZone>(m_spawn_zones);
		
		if(spawn_zone == null)
		{
			return m_position;
		}
		
		// Zone coordinates are offsets from this object's position at Awake. The zone's vertical
		// axis maps onto world z, and the height stays at the object's y.
		return new Vector3(m_position.x + Random.Range(spawn_zone.Left, spawn_zone.Right),
	                   		m_position.y,
	                   		m_position.z + Random.Range(spawn_zone.Bottom, spawn_zone.Top));
    }
	
	private void Awake()
	{
		m_position = transform.position;
		
		m_spawn_zones = new SpawnZone[] {
			new SpawnZone(MachineArea.Left, MachineArea.Right, MachineArea.Top, BinArea.Top),
			new SpawnZone(BinArea.Right, MachineArea.Right, BinArea.Top, BinArea.Bottom)
		};
	}
	
	private class SpawnZone : IWeightedObject
	{
		private const float AREA_MULTIPLIER_FOR_WEIGHT = 10000.0f;
		
		private int m_weight = 0;
		
		public SpawnZone(float left, float right, float top, float bottom)
		{
			Left = left;
			Right = right;
			Top = top;
			Bottom = bottom;
			
			// For a 3 by 2 zone the weight is 60000. The scaling keeps small fractional areas from
			// truncating to zero.
			m_weight = (int)((Right - Left) * (Top - Bottom) * AREA_MULTIPLIER_FOR_WEIGHT);
		}
		
		int IWeightedObject.Weight
		{
			get
			{
				return m_weight;
			}
		}

        public float Left { get; set; }

        public float Right { get; set; }

        public float Top { get; set; }

        public float Bottom { get; set; }
    }
}
