/*
 * Calls Rope.Instance.halt_lowering when a collider on the named layer enters this trigger. The
 * layer index is resolved once, on first use.
 */
using UnityEngine;

public class RopeHaltTrigger : MonoBehaviour {

	[SerializeField]
	private string m_target_layer_name;
	private int? m_target_layer;

	public int TargetLayer {
		get {
			if (m_target_layer == null) {
				m_target_layer = LayerMask.NameToLayer(m_target_layer_name);
			}
			return (int)m_target_layer;
		}
	}

	public void OnTriggerEnter(Collider other_collider) {
		if (TargetLayer == other_collider.gameObject.layer) {
			Rope.Instance.halt_lowering();
		}
	}
}
