/*
 * Guides the player to aim the claw at one world object, shown after TutorialJoystick00 is
 * dismissed. cache records the targeter's position, and each show restores it before choosing a
 * target. The choice prefers objects named m_target_id, then those whose loot is a LootPrize, then
 * any spawned object, taking the one closest to the targeter. That object gets a guaranteed next
 * grip and becomes the manager's focus, and the tutorial dismisses itself once the focus object is
 * targeted.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialJoystick01 : TutorialBase
{
	[SerializeField]
	private SphereCollider m_targeter;
	[SerializeField]
	private Vector3 m_targeter_position = MathHelper.VECTOR3_ZERO;
	[SerializeField]
	private string m_target_id;

	public TutorialJoystick01(){}


	public static void register()
	{
		if(MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialJoystick01, TutorialToastPrizeLine01>() == true)
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	override public void cache()
	{
		// If cache is never called, shows restore the field's initial or serialized value instead.
		m_targeter_position = m_targeter.transform.position;
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		m_targeter.transform.position = m_targeter_position;

		List<WorldObject> targets = MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.FindAll(x => x.name == m_target_id);

		// Fallback order: with no id match, use prize loot, and if that is empty too, the full
		// spawned list is passed below.
		if(targets.Count == 0)
		{
			targets = MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.FindAll(x => x.LootReference is LootPrize);
		}

		WorldObject worldObject = GameHelperPC2.calculate_closest_collision(m_targeter, (targets.Count > 0 ? targets : MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects), float.MaxValue);

		ClawManager.Current.guarantee_next_grip(worldObject);

		MonoBehaviourSingleton<TutorialManager>.Instance.focus_on_world_object(worldObject);

		// Subscribed on every show; it is removed only when the focus object gets targeted.
		WorldObject.on_world_object_targeted_event += on_world_object_targeted_listener;
	}

	private void on_world_object_targeted_listener(WorldObject target)
	{
		// Compares against the manager's stored focus rather than the local pick.
		if(target != MonoBehaviourSingleton<TutorialManager>.Instance.CurrentFocusObject)
		{
			return;
		}

		WorldObject.on_world_object_targeted_event -= on_world_object_targeted_listener;

		dismiss();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if(typeof(TutorialJoystick00) != tutorial.GetType())
		{
			return;
		}

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;

		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialJoystick01>();
	}
}
