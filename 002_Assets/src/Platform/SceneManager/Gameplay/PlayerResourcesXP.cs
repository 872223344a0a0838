/*
 * XP ignores zero or negative changes and scales gains by an ABVariables multiplier, flooring, so
 * a scaled 0 adds nothing.
 */
using UnityEngine;

public class PlayerResourceXP : PlayerResource {
    public override void change_amount(int delta, PlayerResourceSource source) {
        if (delta > 0) {
            delta = Mathf.FloorToInt (delta * ABVariables.CANT_MAKE_UP_MY_MIND_XP_MULTIPLIER.Value); 
            base.change_amount(delta, source);
        }
    }
}
