/// <summary>
/// A granted ad reward, as the AdSystem facade hands it to the game.
/// </summary>
public struct RewardGrantedInfo
{
    public string m_provider_name;
    public int m_reward_amount;
    public string m_placement_alias;
    public bool m_is_offerwall;

    public RewardGrantedInfo(string provider_name, int reward_amount, string placement_alias, bool is_offerwall)
    {
        m_provider_name = provider_name;
        m_reward_amount = reward_amount;
        m_placement_alias = placement_alias;
        m_is_offerwall = is_offerwall;
    }
}
