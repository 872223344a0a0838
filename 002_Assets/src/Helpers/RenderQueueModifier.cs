/*
 * Each frame, including in edit mode, sets the shared materials of all child renderers (inactive
 * ones too) to the target widget's draw call queue. The value is one higher, one lower or equal,
 * depending on the chosen position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderQueueModifier : MonoBehaviour
{
	public enum QueuePosition
	{
		Back,
		Front,
		Equal
	}

	[SerializeField] private UIWidget m_target;
	[SerializeField] private QueuePosition m_type = QueuePosition.Front;

	private Renderer[] m_renderers;
	private int m_last_queue;

	void Update()
	{
		if(m_target == null || m_target.drawCall == null)
		{
			return;
		}

		int queue = m_target.drawCall.renderQueue;

		// Example: draw call queue 3000 with Front gives 3001, and with Back gives 2999.
		queue += m_type == QueuePosition.Equal ? 0 : (m_type == QueuePosition.Front ? 1 : -1);

		// Materials are written only when the queue changes; OnEnable sets the last value to 0 so
		// the next frame writes again.
		if(m_last_queue == queue)
		{
			return;
		}

		foreach(Renderer renderer in m_renderers)
		{
			renderer.sharedMaterial.renderQueue = queue;
		}

		m_last_queue = queue;
	}

	void OnEnable()
	{
		m_last_queue = 0;
	}

	void Awake()
	{
		m_renderers = GetComponentsInChildren<Renderer>(true);
	}
}
