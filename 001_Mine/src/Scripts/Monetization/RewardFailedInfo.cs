/// <summary>
/// An ad reward that failed to be granted, as the AdSystem facade hands it to the game.
/// </summary>
public struct RewardFailedInfo
{
    public string m_provider_name;
    public string m_error_message;
    public bool m_is_offerwall;

    public RewardFailedInfo(string provider_name, string error_message, bool is_offerwall)
    {
        m_provider_name = provider_name;
        m_error_message = error_message;
        m_is_offerwall = is_offerwall;
    }
}
