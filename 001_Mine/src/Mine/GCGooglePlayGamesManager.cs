using GooglePlayGames;

// Wrapper around the Google Play Games platform's sign-in state.
public class GCGooglePlayGamesManager
{
    private static readonly GCGooglePlayGamesManager s_instance = new GCGooglePlayGamesManager();

    public static GCGooglePlayGamesManager Instance
    {
        get { return s_instance; }
    }

    public bool IsLoggedIn
    {
        get { return PlayGamesPlatform.Instance.IsAuthenticated(); }
    }
}
