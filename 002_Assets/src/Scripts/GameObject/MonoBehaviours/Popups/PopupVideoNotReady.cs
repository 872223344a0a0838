/*
 * A timed popup that, after a redirect from the mystery-reward capsule, spawns a random
 * mystery-reward capsule and refunds the current machine's grab attempt cost on dismiss.
 */
using UnityEngine;

public class PopupVideoNotReady : PopupTimed
{
	protected override void on_dismiss_start ()
	{
		base.on_dismiss_start ();
		if (GameHelperPC2.LastWebRedirectSource == WebRedirectSource.CapsuleMysteryReward) {
			MonoBehaviourSingleton<WorldObjectFactory>.Instance.spawn(MonoBehaviourSingleton<CapsuleManager>.Instance.get_random_capsule<LootCapsuleMysteryReward>(), SpawnSource.Normal, true);
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(MachineManager.CurrentMachine.GrabAttemptCost, PlayerResourceSource.GrabRefund);
		}
	}
}
