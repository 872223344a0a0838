using UnityEngine;

public class PopupPrizeInfo : PopupBase
{
    [SerializeField]
    private WidgetRarity m_rarity = null;

    [SerializeField]
    private WidgetIcon2D m_icon = null;

    [SerializeField]
    private UIButton m_button_exchange = null;

    [SerializeField]
    private UILabel m_title = null;

    [SerializeField]
    private UILabel m_count = null;

    LootPrize m_prize = null;

    public void show(LootPrize prize)
    {
        //kick off the popup immediately
        show();

        m_prize = prize;
        m_icon.change_sprite(m_prize);
        m_rarity.set_rarity(prize.Rarity);
        refresh();
    }

    public void refresh()
    {
        if (m_prize == null)
        {
            return;
        }

        //set the visibility of the icon based on whether we've won it yet or not
        m_icon.Sprite.enabled = (m_prize.PrizeLineLevel > 0 || m_prize.PrizeCount > 0);

        m_title.text = (m_prize.PrizeCount > 0) ? string.Format("Exchange one {0}\nfor {1} Tickets", m_prize.DisplayName, m_prize.SellValue.ChangeAmount) : m_prize.DisplayName;
        m_count.text = m_prize.PrizeCount.ToString();

        m_button_exchange.isEnabled = m_prize.PrizeCount > 0;
    }

    public void on_exchange_click()
    {
        PlayerResource.on_resource_changed_event += on_resource_changed_listener;
        m_prize.sell_prize();
        refresh();
    }

    //when the user clicks on the popup info we play the prize sound tied
    //to the info the popup is showing
    public void on_prize_click()
    {
        if (m_prize != null && m_icon.Sprite.enabled == true)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.play_prize_sound(m_prize.UniqueID);
        }
    }

    void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source)
    {
        if (type == m_prize.SellValue.ResourceType && source == PlayerResourceSource.SellPrize)
        {
            PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
            MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, type, delta, 0.0f, m_button_exchange.transform);
        }
    }
}
