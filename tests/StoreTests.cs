using System;
using UnityEngine;
using Xunit;

// Buying an IAP product through the game's own product code, IAPHelper and IAPManager, with the store stand-in.
public class StoreTests
{
    const string OFFER = "CurrencyPremiumVariantOne";

    PlayerResource m_gems;
    ProductIAPCurrencyPremium m_product;

    // A shop with one gem product, its store offer of 50 gems, and the player's gems.
    public StoreTests()
    {
        TestWorld.reset();
        GameObject resources = TestWorld.add<PlayerResourceManager>(null, "PlayerResourceManager").gameObject;
        m_gems = TestWorld.add<PlayerResource>(resources, "Gems", "m_type", PlayerResourceType.CurrencyPremium);
        resources.GetComponent<PlayerResourceManager>().on_setup();
        TestWorld.add<IAPOffer>(null, "Offer", "m_offer_name", OFFER, "m_price", "$0.99",
            "m_consumable_names", new[] { "CurrencyPremium" }, "m_consumable_amounts", new[] { 50 });
        m_product = TestWorld.add<ProductIAPCurrencyPremium>(null, "PileOfGems", "m_variant", ProductIAPCurrencyPremium.Variant.One);
        m_product.on_setup();
    }

    [Fact]
    public void Unpaid_purchase_fails_and_grants_nothing()
    {
        string reason = null;
        Action<string> listener = x => reason = x;
        IAPHelper.on_purchase_failed_event += listener;
        try
        {
            m_product.finalize_purchase();
            PlayerLoop.Step(0.1f);
        }
        finally
        {
            IAPHelper.on_purchase_failed_event -= listener;
        }

        Assert.NotNull(reason);
        Assert.Equal(0, m_gems.Amount);
        Assert.Equal(0, m_product.NumPurchases);
    }

    [Fact]
    public void Paid_purchase_grants_the_offers_consumables()
    {
        IAPStore.MarkPaid(OFFER);
        m_product.finalize_purchase();
        PlayerLoop.Step(0.1f);

        Assert.Equal(50, m_gems.Amount);
        Assert.Equal(1, m_product.NumPurchases);
    }
}
