/*
 * Premium currency whose starting amount comes from ABVariables, set during setup before load.
 */
using Ducky.Host.SceneManagement;
using UnityEngine;

public class PlayerResourcePremium : PlayerResource {
    public override void on_setup() {
        m_starting_amount = ABVariables.CURRENCY_PREMIUM_STARTING_AMOUNT.Value;
        base.on_setup();
    }
}
