using System.Collections.Generic;
using UnityEngine;

// An item sold through the app store, placed on the game's product objects: its store id (offer name), its listed
// price and the consumables it delivers (resource name, amount). An offer tied to a sale is sold only while that sale
// is active (a sale offer) or only while it is not (the regular offer it replaces).
public class IAPOffer : MonoBehaviour
{
    [SerializeField] private string m_offer_name;
    [SerializeField] private string m_price;
    [SerializeField] private string[] m_consumable_names;
    [SerializeField] private int[] m_consumable_amounts;
    [SerializeField] private string m_sale_name;
    [SerializeField] private bool m_sale_offer;

    private Dictionary<string, int> m_consumable_info;

    public string OfferName { get { return m_offer_name; } }
    public string SaleName { get { return m_sale_name; } }
    public string Price { get { return m_price; } }
    public bool OfferEnabled { get; private set; }

    public Dictionary<string, int> consumable_info
    {
        get
        {
            if (m_consumable_info == null)
            {
                m_consumable_info = new Dictionary<string, int>();
                for (int i = 0; i < m_consumable_names.Length; i++)
                {
                    m_consumable_info[m_consumable_names[i]] = m_consumable_amounts[i];
                }
            }
            return m_consumable_info;
        }
    }

    public void purchase()
    {
        IAPManager.Instance.purchase(this);
    }

    internal void refresh(string active_sale_name)
    {
        OfferEnabled = string.IsNullOrEmpty(m_sale_name) || (m_sale_name == active_sale_name) == m_sale_offer;
    }
}
