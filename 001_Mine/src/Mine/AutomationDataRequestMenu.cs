using System.Collections.Generic;
using UnityEngine;

// Answers automation data requests: each menu returns the game's data as name/value pairs.
public abstract class AutomationDataRequestMenu : MonoBehaviour
{
    protected abstract Dictionary<string, object> on_general_status_menu();
    protected abstract Dictionary<string, object> on_resources_menu();
    protected abstract Dictionary<string, object> on_screens_menu();
    protected abstract Dictionary<string, object> on_buttons_menu();

    // A request names its menu and gets that menu's answer; a menu it does not know gets none.
    public Dictionary<string, object> on_data_request(string menu)
    {
        switch (menu)
        {
            case "general_status": return on_general_status_menu();
            case "resources": return on_resources_menu();
            case "screens": return on_screens_menu();
            case "buttons": return on_buttons_menu();
            default: return null;
        }
    }
}
