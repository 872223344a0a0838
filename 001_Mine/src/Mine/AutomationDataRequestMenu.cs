using System.Collections.Generic;
using UnityEngine;

// Answers automation data requests: each menu returns the game's data as name/value pairs.
public abstract class AutomationDataRequestMenu : MonoBehaviour
{
    protected abstract Dictionary<string, object> on_general_status_menu();
    protected abstract Dictionary<string, object> on_resources_menu();
    protected abstract Dictionary<string, object> on_screens_menu();
    protected abstract Dictionary<string, object> on_buttons_menu();
}
