/*
 * The first three tests play scripted runs and read shop and popup labels from the dumps in the
 * order they were taken. Store purchases end unpaid there, so HUD amounts stay where they were.
 * The other tests build the managers, offers and products directly and call finalize_purchase or
 * IAPHelper.process_sales. A store purchase pays out only after IAPStore.MarkPaid names its offer.
 * The resources and boost_manager helpers at the end create the shared gem, coin and boost objects
 * that each of those tests needs.
 */
using UnityEngine;
using Xunit;

// The shop and its sales: products bought with gems, store purchases (which end unpaid here), the gem sale.
public class JobShopTests
{
    [Fact]
    public void The_shop_sells_a_boost_for_gems_and_an_unpaid_gem_purchase_grants_nothing()
    {
        string output = HostRun.Play("wait 8;click HUDTop on_add_currency_premium_click;wait 1;dump;click WidgetProductIAP on_purchase_click;wait 3;dump;" +
            "click ScreenShop on_boosts_click;wait 1;dump;click WidgetProductBoost on_purchase_click;wait 1;click PopupConfirmation on_confirm_click;wait 3;dump;" +
            "click ScreenShop on_currency_limited_click;wait 1;dump");
        // Dump 0 is the gem tab, 1 follows the store purchase, 2 is the boost tab, 3 follows the
        // boost purchase and 4 is the coin tab.
        string[] dumps = HostRun.dumps(output);

        Assert.Contains("ScreenShop/ScrollView/Gems/Gems0/Title \"Pile of Gems\"", dumps[0]);
        Assert.Contains("Gems0/m_label_price \"$0.99\"", dumps[0]);
        Assert.Contains("Gems0/m_label_amount \"50 Gems\"", dumps[0]);
        Assert.DoesNotContain("Gems0/Sale", dumps[0]);
        Assert.Contains("IAPStore: purchase of CurrencyPremiumVariantOne not paid", output);
        // The unpaid purchase left the gems at 15.
        Assert.Equal("15", HostRun.label(dumps[1], "HUDTop/Gems/Amount"));
        Assert.Contains("Boosts0/Title \"Double Rewards\"", dumps[2]);
        Assert.Contains("Boosts0/m_label_price \"10\"", dumps[2]);
        // The boost's price of 10 is paid from the 15 gems: 15 - 10 = 5.
        Assert.Equal("5", HostRun.label(dumps[3], "HUDTop/Gems/Amount"));
        Assert.Contains("Coins0/Title \"Chest of Coins\"", dumps[4]);
        Assert.Contains("Coins0/m_label_price \"$1.99\"", dumps[4]);
        Assert.Contains("Coins0/m_label_amount \"500 Coins\"", dumps[4]);
    }

    [Fact]
    public void A_running_gem_sale_shows_its_popup_and_more_gems_for_the_price_in_the_shop()
    {
        // The save holds a running sale with 600 seconds left; after 10 seconds the timer reads
        // 9:50.
        string output = HostRun.Play("wait 10;dump;click PopupSaleCurrencyPremium dismiss;wait 2;click HUDTop on_add_currency_premium_click;wait 1;dump",
            SavedGame.player("SaleCurrencyPremium::TimeRemainingSeconds", 600f));
        string[] dumps = HostRun.dumps(output);

        Assert.Equal("9:50", HostRun.label(dumps[0], "PopupSaleCurrencyPremium/m_label_timer"));
        Assert.Contains("Local notification scheduled: Sale at", output);
        Assert.Contains("Gems0/m_label_amount \"75 Gems\"", dumps[1]);
        Assert.Contains("Gems0/m_label_price \"$0.99\"", dumps[1]);
        // 75 gems instead of 50 for the same price is 25 extra, which is 50% of 50.
        Assert.Contains("Gems0/Sale \"50%", dumps[1]);
    }

    [Fact]
    public void Past_the_boost_unlock_the_starter_pack_is_offered_with_its_gifts_and_its_unpaid_purchase_grants_nothing()
    {
        // A level 5 save, past the level that unlocks the boost.
        string output = HostRun.Play("wait 10;dump;click WidgetProductIAP on_purchase_click;wait 3;dump",
            SavedGame.player("Player::Level", 5, "Player::LevelProgress", 0f));
        string[] dumps = HostRun.dumps(output);

        Assert.Contains("PopupStarterPack/m_widget_iap/m_label_title \"Starter Pack\"", dumps[0]);
        Assert.Contains("PopupStarterPack/m_widget_iap/m_label_price \"$4.99\"", dumps[0]);
        Assert.Contains("PopupStarterPack/m_label_boosts \"1 Boosts\"", dumps[0]);
        Assert.Contains("PopupStarterPack/m_label_currency_limited \"500 Coins\"", dumps[0]);
        // The pack's timer shows 10 seconds gone from eight hours.
        Assert.Equal("7:59:50", HostRun.label(dumps[0], "PopupStarterPack/m_label_timer"));
        Assert.Contains("IAPStore: purchase of CurrencyPremiumPackOne not paid", output);
        // The unpaid pack purchase left the coins unchanged.
        Assert.Equal(HostRun.label(dumps[0], "HUDTop/Coins/Amount"), HostRun.label(dumps[1], "HUDTop/Coins/Amount"));
        Assert.Equal("15", HostRun.label(dumps[1], "HUDTop/Gems/Amount"));
    }

    // A paid pack delivers the gems of its offer and then the gifts on its product: coins and an active boost.
    [Fact]
    public void A_paid_pack_delivers_its_gems_and_its_gifts()
    {
        TestWorld.reset();
        PlayerResource gems = resources(0);
        // The coin resource comes from the resources helper.
        PlayerResource coins = PlayerResourceManager.Instance.get_resource(PlayerResourceType.CurrencyLimited);
        Boost boost = boost_manager();
        TestWorld.add<IAPOffer>(null, "Offer", "m_offer_name", "CurrencyPremiumPackOne", "m_price", "$4.99", "m_consumable_names", new[] { "CurrencyPremium" },
            "m_consumable_amounts", new[] { 100 });
        ProductIAPCurrencyPremium pack = TestWorld.add<ProductIAPCurrencyPremium>(null, "StarterPack", "m_variant", ProductIAPCurrencyPremium.Variant.PackOne);
        GiftWithPurchase gift = pack.gameObject.AddComponent<GiftWithPurchase>();
        // The gift's resources and boosts are private fields, so they are set by reflection.
        typeof(GiftWithPurchase).GetField("m_resources", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(gift, new[] { new PlayerResourceChangeData(PlayerResourceType.CurrencyLimited, 500) });
        typeof(GiftWithPurchase).GetField("m_boosts", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(gift, new[] { BoostType.FastRope });
        // listeners that earlier tests' objects left on the store's event (the scene is new)
        typeof(IAPHelper).GetField("on_purchase_successful_event", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        // Setup runs before the purchase so the product is prepared when finalize_purchase is
        // called.
        pack.on_setup();

        // Without this mark, finalize_purchase would end unpaid and nothing would be delivered.
        IAPStore.MarkPaid("CurrencyPremiumPackOne");
        pack.finalize_purchase();
        // One loop tick lets the delivery of the gems and gifts take effect before the checks.
        PlayerLoop.Step(0.1f);

        // 100 gems, the consumable amount of the CurrencyPremiumPackOne offer.
        Assert.Equal(100, gems.Amount);
        Assert.Equal(500, coins.Amount);
        Assert.True(boost.IsActive);
        Assert.Equal(1, pack.NumPurchases);
    }

    // A boost costs gems: without enough of them nothing is bought; with them the boost is active and the purchase counted.
    [Fact]
    public void A_boost_is_bought_only_with_enough_gems()
    {
        TestWorld.reset();
        // Three gems are not enough for the boost, so the first purchase is refused.
        PlayerResource gems = resources(3);
        Boost boost = boost_manager();
        ProductStandardBoost product = TestWorld.add<ProductStandardBoost>(null, "FastRope", "m_boost_type", BoostType.FastRope);

        product.finalize_purchase();
        Assert.False(boost.IsActive);
        Assert.Equal(0, product.NumPurchases);

        gems.change_amount(5, PlayerResourceSource.IAP);
        product.finalize_purchase();
        Assert.True(boost.IsActive);
        Assert.Equal(1, product.NumPurchases);
        // 3 + 5 = 8 gems, less a 5-gem price, leaves 3.
        Assert.Equal(3, gems.Amount);
    }

    // The gem sale starts once the player has grabbed enough with few gems left, lasts half an hour and meanwhile puts
    // the sale offer (more gems for the price) in place of the regular one.
    [Fact]
    public void A_gem_sale_starts_on_its_conditions_and_replaces_the_regular_offer()
    {
        TestWorld.reset();
        // With 300 gems the sale's gem condition is not met.
        PlayerResource gems = resources(300);
        TestWorld.add<IAPOffer>(null, "Offer", "m_offer_name", "CurrencyPremiumVariantOne", "m_price", "$0.99", "m_consumable_names", new[] { "CurrencyPremium" },
            "m_consumable_amounts", new[] { 50 }, "m_sale_name", "SaleCurrencyPremium01");
        TestWorld.add<IAPOffer>(null, "SaleOffer", "m_offer_name", "CurrencyPremiumSaleOne", "m_price", "$0.99", "m_consumable_names", new[] { "CurrencyPremium" },
            "m_consumable_amounts", new[] { 75 }, "m_sale_name", "SaleCurrencyPremium01", "m_sale_offer", true);
        ProductIAPCurrencyPremium product = TestWorld.add<ProductIAPCurrencyPremium>(null, "PileOfGems", "m_variant", ProductIAPCurrencyPremium.Variant.One);
        // A remaining time of 0 means no sale is running at the start.
        SaveSystem.set_float("SaleCurrencyPremium::TimeRemainingSeconds", 0f);
        // The grab count already meets the activation threshold, so only the gems block the sale.
        Statistics.NumGrabAttempts = SaleCurrencyPremiumBase.SaleActivationGrabCount;

        IAPHelper.process_sales();
        Assert.False(IAPHelper.IsSaleActive);
        Assert.False(product.IsOnSale);
        Assert.Equal(50, product.Amount);

        gems.change_amount(-300, PlayerResourceSource.IAP);
        // With no gems left but one grab short of the threshold, the sale still does not start.
        Statistics.NumGrabAttempts = SaleCurrencyPremiumBase.SaleActivationGrabCount - 1;
        IAPHelper.process_sales();
        Assert.False(IAPHelper.IsSaleActive);

        // Reaching the threshold with few gems starts the sale.
        Statistics.NumGrabAttempts++;
        IAPHelper.process_sales();
        Assert.True(IAPHelper.IsSaleActive);
        Assert.True(product.IsOnSale);
        Assert.Equal(75, product.Amount);
        // (75 - 50) / 50 = 0.5, the sale offer's extra gems over the regular 50.
        Assert.Equal(0.5f, product.get_percent_free());
        // 1800 seconds is the half-hour length of the sale.
        Assert.Equal(1800f, SaleCurrencyPremiumBase.TimeRemainingSeconds);
        // Expiring the timer and restoring the gems ends the sale on the next process_sales.
        SaveSystem.set_float("SaleCurrencyPremium::TimeRemainingSeconds", 0f);
        gems.change_amount(300, PlayerResourceSource.IAP);
        IAPHelper.process_sales();
        Assert.False(IAPHelper.IsSaleActive);
    }

    static Boost boost_manager()
    {
        BoostManager boosts = TestWorld.add<BoostManager>(null, "BoostManager", "m_max_active_boosts", 2);
        Boost boost = TestWorld.add<Boost>(boosts.gameObject, "FastRope", "m_type", BoostType.FastRope, "m_active_value", 2f);
        // Sets the manager's boost list by reflection so that it holds only this one boost.
        typeof(BoostManager).GetProperty("Boosts").SetValue(boosts, new System.Collections.Generic.List<Boost> { boost });
        return boost;
    }

    static PlayerResource resources(int gems)
    {
        GameObject manager = TestWorld.add<PlayerResourceManager>(null, "PlayerResourceManager").gameObject;
        PlayerResource resource = TestWorld.add<PlayerResource>(manager, "Gems", "m_type", PlayerResourceType.CurrencyPremium);
        TestWorld.add<PlayerResource>(manager, "Coins", "m_type", PlayerResourceType.CurrencyLimited);
        // Setup runs after both resources are added, so the manager finds them.
        manager.GetComponent<PlayerResourceManager>().on_setup();
        // The resource starts empty, so the amount given here becomes its balance.
        resource.change_amount(gems, PlayerResourceSource.IAP);
        return resource;
    }
}
