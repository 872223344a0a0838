using UnityEngine;

// Debug menu "Delete Data & Quit": deletes the saved game state and the PlayerPrefs, then quits without saving.
public class DebugDataWipe : MonoBehaviour
{
    private void Start()
    {
        Main.IsQuitting = true;
        SaveSystem.delete_game_state();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Application.Quit();
    }
}
