/*
 * Shows a full-screen tutorial overlay with one cutout sprite sized and placed over each target's
 * bounds. The cutout pool grows on demand from a serialized template sprite. Clicking a cutout, or
 * touching over one that belongs to a swipable target, invokes that target's callback. dismiss
 * hides every cutout and the overlay and detaches the touch listener that show attached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialOverlay : MonoBehaviour
{
	/// <summary>
	/// Bounds and layer give the cutout's size and position. on_click runs on a cutout press, and
	/// also on touch input over the cutout when swipable is set.
	/// </summary>
	public struct Target
	{
		public UIBasicSprite.Type cutout_type;

		public Action on_click;

		public Bounds bounds;

		public int layer;

		public bool swipable;
	}

	[SerializeField]
	private UISprite m_cutout;
	/// <summary>
	/// Cutout i serves target i. The serialized m_cutout becomes entry 0 and later entries are its
	/// clones.
	/// </summary>
	private List<UISprite> m_cutouts = new List<UISprite>();

	private List<Target> m_targets = new List<Target>();

    public void show()
	{
		UIManager.Toaster.faded_background_off();

		NGUITools.SetActive(gameObject, true);
	}
    public void show(Target target)
	{
		show(new Target[]{target});
	}
	public void show(Target[] targets)
	{
		show();

		m_targets.Clear();
		m_targets.AddRange(targets);

		bool swipable = false;
		for(int i = 0; i < m_targets.Count; ++i)
		{
			// Grows the pool for a missing slot. For 3 targets and an empty pool, the result is
			// [m_cutout, clone, clone].
			if(GameHelper.is_index_valid(m_cutouts, i) == false)
			{
				if(m_cutouts.Contains(m_cutout) == false)
				{
					m_cutouts.Add(m_cutout);
				}
				else
				{
					m_cutouts.Add(GameHelper.clone(m_cutout));
				}
			}

			NGUITools.SetActive(m_cutouts[i], true);

			Vector2 foot_print = UIHelper.ui_size(m_targets[i].bounds, m_targets[i].layer);

			m_cutouts[i].type = m_targets[i].cutout_type;
			m_cutouts[i].transform.position = (Vector2)m_targets[i].bounds.center;
			m_cutouts[i].width = Mathf.RoundToInt(foot_print.x);
			m_cutouts[i].height = Mathf.RoundToInt(foot_print.y);
			// Keeps the world xy just set and places the cutout at a fixed local z.
			m_cutouts[i].transform.localPosition = new Vector3(m_cutouts[i].transform.localPosition.x, m_cutouts[i].transform.localPosition.y, MathHelper.FLOAT_NEGATIVE_UNIT);

			swipable = swipable || m_targets[i].swipable;
		}

		// Touch input is subscribed only when at least one target is swipable.
		if(swipable == true)
		{
			InputHandler.on_input_event += on_input_listener;
		}
	}
	public void dismiss()
	{
		foreach(UISprite cutout in m_cutouts)
		{
			NGUITools.SetActive(cutout, false);
		}

		NGUITools.SetActive(gameObject, false);

		m_targets.Clear();

		// Removing a handler that was never added leaves the event unchanged, so this line also
		// works after a non-swipable show.
		InputHandler.on_input_event -= on_input_listener;
	}

	public void on_cutout_click()
	{
		// NGUI's UIButton.current identifies the cutout that was pressed. Its pool index picks the
		// target, and an index of -1 or one past the targets is ignored.
		UISprite cutout = UIButton.current.GetComponent<UISprite>();

		if(cutout == null)
		{
			return;
		}

		int index = m_cutouts.IndexOf(cutout);

		if(GameHelper.is_index_valid(m_targets, index) == false)
		{
			return;
		}

		Target target = m_targets[index];

		if(target.on_click != null)
		{
			target.on_click();
		}
	}

	private void on_input_listener(InputEventData data)
	{
		// Bounded by both counts. For each swipable target that has a callback, it raycasts the
		// interface layer through the UI camera at the touch position.
		for(int i = 0; i < m_targets.Count && i < m_cutouts.Count; ++i)
		{
			if(m_targets[i].on_click == null || m_targets[i].swipable == false)
			{
				continue;
			}

			GameObject hit = GameHelper.get_object_from_screen_position(data.CurrentTouchPosition, 1 << LayerDefinitions.Interface, UICamera.mainCamera);

			if(hit == m_cutouts[i].gameObject)
			{
				m_targets[i].on_click();
			}
		}
	}
}
