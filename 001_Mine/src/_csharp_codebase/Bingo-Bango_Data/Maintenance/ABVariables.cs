#pragma warning disable 1591
//------------------------------------------------------------------------------
//
// This file was auto-generated. Do not modify it.
//
//------------------------------------------------------------------------------

using System;
using System.Collections.Generic;

/// <summary>
/// Class containing the A/B variable name strings and default values
/// </summary>
public class ABVariables
{
    //--------------------------------------------Variables--------------------------------------------
    /// <summary>
    /// Level at which interstitials are unlocked (based on the player's level verse the player's highest machine unlocked, whichever is lower)
    /// </summary>
    public static readonly ABVariableInt INTERSTITIALS_UNLOCK_LEVEL = new ABVariableInt("InterstitialsUnlockLevel", 4);

    /// <summary>
    /// The level the player must be at in order to obtain the Capsule Claw
    /// </summary>
    public static readonly ABVariableInt CAPSULE_CLAW_UNLOCK_LEVEL = new ABVariableInt("ClawsUnlockLevel", 10);

    /// <summary>
    /// Level at which boardwalk machine is unlocked
    /// </summary>
    public static readonly ABVariableInt MACHINE_BOARDWALK_UNLOCK_LEVEL = new ABVariableInt("MachineUnlockLevels.BoardwalkUnlockLevel", 18);

    /// <summary>
    /// Level at which deep sea machine is unlocked
    /// </summary>
    public static readonly ABVariableInt MACHINE_DEEP_SEA_UNLOCK_LEVEL = new ABVariableInt("MachineUnlockLevels.DeepSeaUnlockLevel", 30);

    /// <summary>
    /// Level at which lost ruins machine is unlocked
    /// </summary>
    public static readonly ABVariableInt MACHINE_LOST_RUINS_UNLOCK_LEVEL = new ABVariableInt("MachineUnlockLevels.LostRuinsUnlockLevel", 40);

    /// <summary>
    /// Level at which fantasy land machine is unlocked
    /// </summary>
    public static readonly ABVariableInt MACHINE_FANTASY_LAND_UNLOCK_LEVEL = new ABVariableInt("MachineUnlockLevels.FantasyLandUnlockLevel", 48);

    /// <summary>
    /// Level at which starry nile machine is unlocked
    /// </summary>
    public static readonly ABVariableInt MACHINE_STARRY_NILE_UNLOCK_LEVEL = new ABVariableInt("MachineUnlockLevels.StarryNileUnlockLevel", 56);

    /// <summary>
    /// Level at which Mystery Rewards should be visible on the title screen
    /// </summary>
    public static readonly ABVariableInt CAPSULE_MYSTERY_REWARD_UNLOCK_LEVEL = new ABVariableInt("DailyMysteryBox.UnlockLevel", 8, 0);

    /// <summary>
    /// Typicaly 2 for values around a base of 500.  
    /// - Increasing this will increase the standard deviation.
    /// - Decreasing this will decrease the standard deviation.
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_BIAS = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_BIAS", 2.0f);

    /// <summary>
    /// 700. 
    /// - Increasing this will cause the value of the player's attribute counter to increase faster at all levels.
    /// - Decreasing this will cause the value of the player's attribute counter to increase slower at all levels.
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_BASE = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_BASE", 700.0f);

    /// <summary>
    /// 0.72.
    /// - Increasing this will increase the value of the exponent at high levels.
    /// - Decreasing this will decrease the value of the exponent at high levels.
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_LAPSED_BUYER_EXPONENT = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_LAPSED_BUYER_EXPONENT", 0.72f);

    /// <summary>
    /// -150. 
    /// - Increasing this will favor players as they get a higher level (lower percentage to sale)
    /// - Decreasing this will punish players as they get a higher level (higher percentage to sale)
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_LAPSED_BUYER_MODIFIER = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_LAPSED_BUYER_MODIFIER", -150.0f);

    /// <summary>
    /// 14. 
    /// Specifies the level which the exponent and modifiers are used for calculating purchase
    /// Keep in mind the modifier is subtracted thus it has a reverse effect:
    /// - Increasing this will cause the throttle of player's grab value to start much earlier and at a somewhat smaller rate
    /// - Decreasing this will increase the base value of the player's level, which will decrease the grab value, while also causing the user to be harder to push to the sale threshold, but decreasing this overall when the player gets higher level
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_LAPSED_BUYER_THRESHOLD = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_LAPSED_BUYER_THRESHOLD", 14.0f);

    /// <summary>
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_MAX = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_MAX", 20000.0f);

    /// <summary>
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_MIN = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_MIN", 300.0f);

    /// <summary>
    /// 1.25. 
    /// - Increasing this will cause the player's grab value to be dampened more for each previously unpurchased sale
    /// - Decreasing this will cause the player's grab value to be dampened less for each previously unpurchased sale
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_NO_SALE_PURCHASES_EXPONENT = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_NO_SALE_PURCHASES_EXPONENT", 1.25f);

    /// <summary>
    /// 620.
    /// - Increasing this will cause the player's grab value to be dampened more for each previously unpurchased sale.
    /// - Decreasing this will cause the player's grab value to be dampened less for each previously unpurchased sale.
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_NO_SALE_PURCHASES_MODIFIER = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_NO_SALE_PURCHASES_MODIFIER", 620.0f);

    /// <summary>
    /// 150. 
    /// - Increasing this will cause sales to be dampened if the player has made a previous purchase to start a sale duration.
    /// - Decreasing this will cause sales to be dampened less if the player has made a previous purchase to start a sale duration
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_PREVIOUS_PURCHASE_MODIFIER = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_PREVIOUS_PURCHASE_MODIFIER", 150.0f);

    /// <summary>
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_RANGE = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_RANGE", 0.5f);

    /// <summary>
    /// Not currently being used.
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_SALE_PURCHASES_EXPONENT = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_SALE_PURCHASES_EXPONENT", 0.74f);

    /// <summary>
    /// -250. 
    /// - Increasing this will cause each gem purchase currently in the sale duration to further dampen the sale
    /// - Decreasing this will cause each gem purchase currently in the sale duration to dampen the sale less
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_SALE_PURCHASES_MODIFIER = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_SALE_PURCHASES_MODIFIER", -250.0f);

    /// <summary>
    /// Not currently being used.
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_SALES_IGNORED_EXPONENT = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_SALES_IGNORED_EXPONENT", 2.4f);

    /// <summary>
    /// Not currently being used.
    /// 
    /// Inherited by the sale.
    /// </summary>
    public static readonly ABVariableFloat GRAB_VALUE_SALES_IGNORED_MODIFIER = new ABVariableFloat("GemSaleVariables.GRAB_VALUE_SALES_IGNORED_MODIFIER", 500.0f);

    /// <summary>
    /// Grabs required on a machine to start a sale
    /// </summary>
    public static readonly ABVariableInt SALE_ACTIVATION_GRABS_DEFAULT = new ABVariableInt("GemSaleVariables.SALE_ACTIVATION_GRABS_DEFAULT", 250);

    /// <summary>
    /// The maximum amount of Gems a player can have in order to activate a sale, by default
    /// </summary>
    public static readonly ABVariableInt SALE_ACTIVATION_CURRENCY_PREMIUM = new ABVariableInt("GemSaleVariables.ACTIVATION_MAX_CURRENCY_PREMIUM", 250);

    /// <summary>
    /// At 6,000 max coins, showcasing the increased max tank capacity will be less effective than what it could be.  Toggling this mechanic off, so all mechanics are clear
    /// </summary>
    public static readonly ABVariableBool CURRENCY_LIMITED_MAX_AVAILABILITY = new ABVariableBool("MaximumCoinCapacity.Availability", false);

    /// <summary>
    /// Specifies an overall multiplier applied for Coin capacity, calculated by BB_Core_CurrencyAccount::calculateCurrencyLimit()
    /// </summary>
    public static readonly ABVariableFloat CURRENCY_LIMITED_MAX_MULTIPLIER = new ABVariableFloat("MaximumCoinCapacity.Multiplier", 1f);

    /// <summary>
    /// Adjust this to make Coin Shop Variant1 give us less or more initial coins - should only be altered up or down incremements of one,
    /// to keep at the ratio to the other packages (which will also need adjusting)
    /// </summary>
    public static readonly ABVariableFloat CURRENCY_LIMITED_VARIANT_1_AMOUNT_MULTIPLIER = new ABVariableFloat("CoinShopPackages.Variant1CapacityMultiplier", 1f);

    /// <summary>
    /// Adjust this to make Coin Shop Variant2 give us less or more initial coins - should only be altered up or down increments of one,
    /// to keep it at the ratio to the other packages (which will also need adjusting)
    /// </summary>
    public static readonly ABVariableFloat CURRENCY_LIMITED_VARIANT_2_AMOUNT_MULTIPLIER = new ABVariableFloat("CoinShopPackages.Variant2CapacityMultiplier", 3.5f);

    /// <summary>
    /// Adjust this to make Coin Shop Variant3 give us less or more initial coins - should only be altered up or down incremenets of one,
    /// to keep at the ratio to the other packages (which will also need adjusting)
    /// </summary>
    public static readonly ABVariableFloat CURRENCY_LIMITED_VARIANT_3_AMOUNT_MULTIPLIER = new ABVariableFloat("CoinShopPackages.Variant3CapacityMultiplier", 9.333f);

    /// <summary>
    /// Adjust this to make Coin Shop Variant4 give us less or more initial coins - should only be altered up or down incremenets of one,
    /// to keep at the ratio to the other packages (which will also need adjusting)
    /// </summary>
    public static readonly ABVariableFloat CURRENCY_LIMITED_VARIANT_4_AMOUNT_MULTIPLIER = new ABVariableFloat("CoinShopPackages.Variant4CapacityMultiplier", 22.755f);

    /// <summary>
    /// Adjust this to make Coin Shop Variant5 give us less or more initial coins - should only be altered up or down incremenets of one,
    /// to keep at the ratio to the other packages (which will also need adjusting)
    /// </summary>
    public static readonly ABVariableFloat CURRENCY_LIMITED_VARIANT_5_AMOUNT_MULTIPLIER = new ABVariableFloat("CoinShopPackages.Variant5CapacityMultiplier", 67.5f);

    /// <summary>
    /// Adjust this to make Coin Shop Variant6 give us less or more initial coins - should only be altered up or down incremenets of one,
    /// to keep at the ratio to the other packages (which will also need adjusting)
    /// </summary>
    public static readonly ABVariableFloat CURRENCY_LIMITED_VARIANT_6_AMOUNT_MULTIPLIER = new ABVariableFloat("CoinShopPackages.Variant6CapacityMultiplier", 158.333f);

    /// <summary>
    /// Adjust this to make Coin Shop Variant1 more or less expensive in Gems
    /// </summary>
    public static readonly ABVariableInt CURRENCY_LIMITED_VARIANT_1_PRICE = new ABVariableInt("CoinShopPackages.Variant1PriceGems", 25);

    /// <summary>
    /// Adjust this to make Coin Shop Variant2 more or less expensive in Gems
    /// </summary>
    public static readonly ABVariableInt CURRENCY_LIMITED_VARIANT_2_PRICE = new ABVariableInt("CoinShopPackages.Variant2PriceGems", 40);

    /// <summary>
    /// Adjust this to make Coin Shop Variant3 more or less expensive in Gems
    /// </summary>
    public static readonly ABVariableInt CURRENCY_LIMITED_VARIANT_3_PRICE = new ABVariableInt("CoinShopPackages.Variant3PriceGems", 75);

    /// <summary>
    /// Adjust this to make Coin Shop Variant4 more or less expensive in Gems
    /// </summary>
    public static readonly ABVariableInt CURRENCY_LIMITED_VARIANT_4_PRICE = new ABVariableInt("CoinShopPackages.Variant4PriceGems", 150);

    /// <summary>
    /// Adjust this to make Coin Shop Variant5 more or less expensive in Gems
    /// </summary>
    public static readonly ABVariableInt CURRENCY_LIMITED_VARIANT_5_PRICE = new ABVariableInt("CoinShopPackages.Variant5PriceGems", 250);

    /// <summary>
    /// Adjust this to make Coin Shop Variant6 more or less expensive in Gems
    /// </summary>
    public static readonly ABVariableInt CURRENCY_LIMITED_VARIANT_6_PRICE = new ABVariableInt("CoinShopPackages.Variant6PriceGems", 500);

    /// <summary>
    /// Affects the bonus percentage awarded when the player purchases Coins from the tank
    /// </summary>
    public static readonly ABVariableFloat CURRENCY_LIMITED_SHOP_BONUS_MODIFIER = new ABVariableFloat("CoinShopBonusModifier", 0.5f);

    /// <summary>
    /// Reward amount for video watched
    /// </summary>
    public static readonly ABVariableInt VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT = new ABVariableInt("GemsPerVideoCompleted", 4);

    /// <summary>
    /// Does a Coin-based IAP exist?
    /// </summary>
    public static readonly ABVariableBool IAP_CURRENCY_LIMITED_AVAILABILITY = new ABVariableBool("CoinIAPAvailability", true);

    /// <summary>
    /// Grabs required to unlock each step of the starter pack
    /// </summary>
    public static readonly ABVariableArrayInt STARTER_PACK_GRAB_REQUIREMENTS = new ABVariableArrayInt("StarterPackGrabRequirements", new int[] { 0, 500, 1000, 2000, 4000 });

    /// <summary>
    /// Starting amount of Coins at first launch
    /// </summary>
    public static readonly ABVariableInt CURRENCY_LIMITED_STARTING_AMOUNT = new ABVariableInt("StartingCoinAmount", 0);

    /// <summary>
    /// Amount of Gems given to player at first launch
    /// </summary>
    public static readonly ABVariableInt CURRENCY_PREMIUM_STARTING_AMOUNT = new ABVariableInt("StartingGemAmount", 15);

    /// <summary>
    /// Determines whether to use the new "Gamified" video ad rewards.
    /// </summary>
    public static readonly ABVariableBool VIDEO_GAMIFICATION_ENABLED = new ABVariableBool("VideoGamificationEnabled", true);

    /// <summary>
    /// The MINIMUM possible Gem reward given for watching a video
    /// </summary>
    public static readonly ABVariableInt VIDEO_RANDOM_REWARD_MIN = new ABVariableInt("VideoRandomRewardMin", 2, 1);

    /// <summary>
    /// The MAXIMUM possible Gem reward given for watching a video
    /// </summary>
    public static readonly ABVariableInt VIDEO_RANDOM_REWARD_MAX = new ABVariableInt("VideoRandomRewardMax", 5);

    /// <summary>
    /// The fixed rewards given for the first few videos watched by the player
    /// </summary>
    public static readonly ABVariableArrayInt VIDEO_RANDOM_INITIAL_REWARDS = new ABVariableArrayInt("VideoInitialRewards", new int[] { 5, 3, 4 });

    /// <summary>
    /// End Date and Time (UTC) of Tapjoy Sale
    /// </summary>
    public static readonly ABVariableString TAPJOY_SALE_END_DATE = new ABVariableString("TapjoySale.TapjoySaleEndDateUTC", "MM/DD/YYYY HH:MM:SS");

    /// <summary>
    /// Determines the amount of time between Tapjoy sale popup appearances
    /// </summary>
    public static readonly ABVariableInt TAPJOY_SALE_POPUP_COOLDOWN = new ABVariableInt("TapjoySale.TapjoySalePopupCooldown", 14400, 0);

    /// <summary>
    /// These variables multiply against the grab chance in order to reduce the overall likelihood of making a grab.
    /// </summary>
    public static readonly ABVariableArrayFloat GRAB_FAIL_RATES = new ABVariableArrayFloat("GrabFailRates", new float[] { 0, 0, 0.02f, 0.035f, 0.05f, 0.06f, 0.07f, 0.075f, 0.08f, 0.085f, 0.09f, 0.0925f, 0.095f, 0.0975f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f });

    /// <summary>
    /// Base cost for claw upgrades, goes through modifiers to determine what the actual cost will be
    /// </summary>
    public static readonly ABVariableFloat CLAW_UPGRADE_BASE_COST = new ABVariableFloat("ClawUpgrades.BaseCost", 10f);

    /// <summary>
    /// Determines how much the claw upgrade cost will exponentially rise on a per-level basis
    /// </summary>
    public static readonly ABVariableFloat CLAW_UPGRADE_LEVEL_EXPONENT = new ABVariableFloat("ClawUpgrades.LevelExponent", 1.2f);

    /// <summary>
    /// Overall multiplier for level-based cost increases
    /// </summary>
    public static readonly ABVariableFloat CLAW_UPGRADE_LEVEL_MULTIPLIER = new ABVariableFloat("ClawUpgrades.LevelMultiplier", 20f);

    /// <summary>
    /// Every level that is a multiple of this number will result in upgrades that result in a larger overall cost increase
    /// </summary>
    public static readonly ABVariableInt CLAW_UPGRADE_CEILING_MULTIPLE = new ABVariableInt("ClawUpgrades.CeilingMultiple", 20);

    /// <summary>
    /// Multiplies against all gameplay experience gains - Clocks that result in experience gain will be modified by this value
    /// </summary>
    public static readonly ABVariableFloat CANT_MAKE_UP_MY_MIND_XP_MULTIPLIER = new ABVariableFloat("GlobalXPMultiplier", 1f);

    /// <summary>
    /// Experience Multiplier starting level.  A value of -1 will set the starting level to the maximum value in all BB_PlayerAttributeInfo parent metrics.
    /// </summary>
    public static readonly ABVariableInt XP_MULTIPLIER_STARTING_LEVEL = new ABVariableInt("XPMultiplier.StartingLevel", -1);

    /// <summary>
    /// Maximum Experience Multiplier returned by the system
    /// </summary>
    public static readonly ABVariableFloat XP_MULTIPLIER_MAX_MULTIPLIER = new ABVariableFloat("XPMultiplier.MaxMultiplier", 1.25f);

    /// <summary>
    /// Slope of Player Level and Experience Multiplier
    /// </summary>
    public static readonly ABVariableFloat XP_MULTIPLIER_SLOPE = new ABVariableFloat("XPMultiplier.Slope", 0.0f);

    /// <summary>
    /// Offset from 0 of the final output of the multiplier, normally leave this at 0 unless an A/B test
    /// </summary>
    public static readonly ABVariableFloat XP_MULTIPLIER_OFFSET = new ABVariableFloat("XPMultiplier.Offset", 0.0f);

    /// <summary>
    /// Cost in Coins of Arcade Machine (0th)
    /// </summary>
    public static readonly ABVariableInt MACHINE_ARCADE_COST = new ABVariableInt("MachineCosts.ArcadeCost", 5);

    /// <summary>
    /// Cost in Coins of Boardwalk Machine (1th)
    /// </summary>
    public static readonly ABVariableInt MACHINE_BOARDWALK_COST = new ABVariableInt("MachineCosts.BoardwalkCost", 7);

    /// <summary>
    /// Cost in Coins of Deep Sea Machine (2th)
    /// </summary>
    public static readonly ABVariableInt MACHINE_DEEP_SEA_COST = new ABVariableInt("MachineCosts.DeepSeaCost", 10);

    /// <summary>
    /// Cost in Coins of Lost Ruins Machine (3th)
    /// </summary>
    public static readonly ABVariableInt MACHINE_LOST_RUINS_COST = new ABVariableInt("MachineCosts.LostRuinsCost", 14);

    /// <summary>
    /// Cost in Coins of Fantasy Land Machine (4th)
    /// </summary>
    public static readonly ABVariableInt MACHINE_FANTASY_LAND_COST = new ABVariableInt("MachineCosts.FantasyLandCost", 20);

    /// <summary>
    /// Cost in Coins of Starry Nile Machine (5th)
    /// </summary>
    public static readonly ABVariableInt MACHINE_STARRY_NILE_COST = new ABVariableInt("MachineCosts.StarryNileCost", 30);

    /// <summary>
    /// Jackpot amount given to player at first launch.  Value in Coins
    /// </summary>
    public static readonly ABVariableInt PRIZE_WHEEL_JACKPOT_BASE = new ABVariableInt("PrizeWheel.JackpotBase", 250);

    /// <summary>
    /// Amount the Jackpot incremented by when the wheel is idle.  Value in Coins
    /// </summary>
    public static readonly ABVariableInt PRIZE_WHEEL_JACKPOT_INCREMENT = new ABVariableInt("PrizeWheel.JackpotIncrement", 5);

    /// <summary>
    /// Cost to spin the wheel.  Value in Coins
    /// </summary>
    public static readonly ABVariableInt PRIZE_WHEEL_SPIN_COST = new ABVariableInt("PrizeWheel.SpinCost", 25);

    /// <summary>
    /// The minimum amout of gems rewarded to a player when they complete a level
    /// </summary>
    public static readonly ABVariableInt MINIMUM_GEMS_REWARDED_PER_LEVEL = new ABVariableInt("LevelUpMinimumGemsReward", 15);

    /// <summary>
    /// The minimum amout of coins rewarded to a player when they complete a level
    /// </summary>
    public static readonly ABVariableInt GRABS_REWARDED_PER_LEVEL_BY_MAX_MACHINE = new ABVariableInt("LevelUpCoinsMultiplier", 8);

    /// <summary>
    /// The minimum number of the player’s all-time grabs they must have to receive their first Mystery Reward.
    /// </summary>
    public static readonly ABVariableInt CAPSULE_MYSTERY_DECLINE_STEP_NEW = new ABVariableInt("DailyMysteryBox.DeclineStepNew", 30, 0);

    /// <summary>
    /// Grabs between Mystery Rewards before any declined video (the cycle's base).
    /// </summary>
    public static readonly ABVariableInt CAPSULE_MYSTERY_REWARD_GRABS_DEFAULT = new ABVariableInt("DailyMysteryBox.GrabsDefault", 50, 0);

    /// <summary>
    /// Grabs added between Mystery Rewards for each declined video.
    /// </summary>
    public static readonly ABVariableInt CAPSULE_MYSTERY_REWARD_GRABS_DECLINE_STEP = new ABVariableInt("DailyMysteryBox.GrabsDeclineStep", 50, 0);

    /// <summary>
    /// The fewest grabs between Mystery Rewards.
    /// </summary>
    public static readonly ABVariableInt CAPSULE_MYSTERY_REWARD_GRABS_MIN = new ABVariableInt("DailyMysteryBox.GrabsMin", 5, 0);

    /// <summary>
    /// The most grabs between Mystery Rewards.
    /// </summary>
    public static readonly ABVariableInt CAPSULE_MYSTERY_REWARD_GRABS_MAX = new ABVariableInt("DailyMysteryBox.GrabsMax", 100, 0);

    /// <summary>
    /// Random variance (fraction, plus or minus) of the grabs between Mystery Rewards.
    /// </summary>
    public static readonly ABVariableFloat CAPSULE_MYSTERY_REWARD_GRAB_VARIANCE = new ABVariableFloat("DailyMysteryBox.GrabVariance", 0.2f);

    /// <summary>
    /// Determines the name of the starting claw ability
    /// </summary>
    public static readonly ABVariableString STARTING_CLAW_ABILITY_NAME = new ABVariableString("StartingClaw.Ability", "Tornado");

    /// <summary>
    /// Determines the max level the player can upgrade the starting claw
    /// </summary>
    public static readonly ABVariableInt STARTING_CLAW_MAX_LEVEL = new ABVariableInt("StartingClaw.MaxLevel", 4, 1);

    /// <summary>
    /// These variables control the min grabs required to activate the Capsule Mystery Reward for each step of the decline reward cycle.
    /// </summary>
    public static readonly Dictionary<int, ABVariableInt> CAPSULE_MYSTERY_MIN_GRABS_DICTIONARY = new Dictionary<int, ABVariableInt>
    {
        {0, new ABVariableInt("DailyMysteryBox.MinGrabs1st", 5, 0)},
        {1, new ABVariableInt("DailyMysteryBox.MinGrabs2nd", 50, 0)},
        {2, new ABVariableInt("DailyMysteryBox.MinGrabs3rdAndUp", 100, 0)}
    };

    /// <summary>
    /// Only used if GrabTutorialHost.enabled is true, but the value no longer overrides to false in Release/Prod builds. This is a Leanplum-controlled variable allowing us to A/B test the tutorial.
    /// </summary>
    public static readonly ABVariableBool USE_TUTORIAL_SCREEN_MACHINE_01_FIRST_SESSION = new ABVariableBool("CoinCollectionFTUE", true);

    /// <summary>
    /// This controls whether users will see the FTUE for Boosts.
    /// </summary>
    public static readonly ABVariableBool SHOP_BOOST_TUTORIAL_ENABLED = new ABVariableBool("ShopBoostFTUE", false);

    /// <summary>
    /// Determines the length of all boosts in terms of seconds.  This controls all currency-based boosts.
    /// </summary>
    public static readonly ABVariableFloat BOOST_DURATION_RESOURCE_MULTIPLIER = new ABVariableFloat("BoostDurations.ResourceMultiplier", 60f);

    /// <summary>
    /// Determines the length of all boosts in terms of seconds.  This controls all currency-based boosts.
    /// </summary>
    public static readonly ABVariableFloat BOOST_DURATION_MAGNET_CLAW = new ABVariableFloat("BoostDurations.MagnetClaw", 60f);

    /// <summary>
    /// Determines the length of all boosts in terms of seconds.  This controls all currency-based boosts.
    /// </summary>
    public static readonly ABVariableFloat BOOST_DURATION_FAST_ROPE = new ABVariableFloat("BoostDurations.FastRope", 60f);

    /// <summary>
    /// Determines the length of all boosts in terms of seconds.  This controls all Tapjoy boosts (IAP the game is integrated with).
    /// </summary>
    public static readonly ABVariableFloat BOOST_DURATION_IAP_RESOURCE_MULTIPLIER = new ABVariableFloat("BoostDurations.IAPResourceMultiplier", 60f);

    /// <summary>
    /// Determines the length of all boosts in terms of seconds.  This controls all Tapjoy boosts (IAP the game is integrated with).
    /// </summary>
    public static readonly ABVariableFloat BOOST_DURATION_IAP_MAGNET_CLAW = new ABVariableFloat("BoostDurations.IAPMagnetClaw", 60f);

    /// <summary>
    /// Determines the length of all boosts in terms of seconds.  This controls all Tapjoy boosts (IAP the game is integrated with).
    /// </summary>
    public static readonly ABVariableFloat BOOST_DURATION_IAP_FAST_ROPE = new ABVariableFloat("BoostDurations.IAPFastRope", 60f);

    /// <summary>
    /// Determines the Gem-based cost of all boosts.  This controls purchases with Gems via the Shop. 
    /// </summary>
    public static readonly ABVariableInt BOOST_PRICE_RESOURCE_MULTIPLIER = new ABVariableInt("BoostPrices.ResourceMultiplier", 10);

    /// <summary>
    /// Determines the Gem-based cost of all boosts.  This controls purchases with Gems via the Shop. 
    /// </summary>
    public static readonly ABVariableInt BOOST_PRICE_MAGNET_CLAW = new ABVariableInt("BoostPrices.MagnetClaw", 15);

    /// <summary>
    /// Determines the Gem-based cost of all boosts.  This controls purchases with Gems via the Shop. 
    /// </summary>
    public static readonly ABVariableInt BOOST_PRICE_FAST_ROPE = new ABVariableInt("BoostPrices.FastRope", 5);

    /// <summary>
    /// Determines the level on which Boost toasts can appear.
    /// </summary>
    public static readonly ABVariableInt BOOST_OFFER_TOAST_UNLOCK_LEVEL = new ABVariableInt("BoostToast.UnlockLevel", 6);

    /// <summary>
    /// Determines the minimum time until the game shows a Boost offer.
    /// </summary>
    public static readonly ABVariableInt BOOST_OFFER_TOAST_MINIMUM_TIME = new ABVariableInt("BoostToast.MinimumTimeUntilOffer", 90);

    /// <summary>
    /// Determines the minimum time until the game shows a Boost offer.  If boosts are complete, a new offer is triggered based on this value.
    /// </summary>
    public static readonly ABVariableInt BOOST_OFFER_TOAST_MAXIMUM_TIME = new ABVariableInt("BoostToast.MaximumTimeUntilOffer", 300);

    /// <summary>
    /// Determines how long a Boost offer appears on the screen.
    /// </summary>
    public static readonly ABVariableInt BOOST_OFFER_TOAST_DISPLAY_DURATION = new ABVariableInt("BoostToast.DisplayDuration", 7);

    /// <summary>
    /// Whether or not the cross-promo toast and popup are enabled
    /// </summary>
    public static readonly ABVariableBool CROSS_PROMO_TOAST_ENABLED = new ABVariableBool("CrossPromo.Enabled", true);

    /// <summary>
    /// Whether the cross-promo is queued to show up on the game screen.
    /// </summary>
    public static readonly ABVariableBool CROSS_PROMO_POPUP_ENABLED = new ABVariableBool("CrossPromo.AdditionalPopupEnabled", true);

    /// <summary>
    /// Determines the level on which Boost toasts can appear.
    /// </summary>
    public static readonly ABVariableInt CROSS_PROMO_TOAST_UNLOCK_LEVEL = new ABVariableInt("CrossPromo.UnlockLevel", 6);

    /// <summary>
    /// Determines how long a Boost offer appears on the screen.
    /// </summary>
    public static readonly ABVariableInt CROSS_PROMO_TOAST_DISPLAY_DURATION = new ABVariableInt("CrossPromo.DisplayDuration", 7);

    /// <summary>
    /// Determines how long the toast goes inactive after it's first shown.
    /// </summary>
    public static readonly ABVariableInt CROSS_PROMO_TOAST_COOLDOWN = new ABVariableInt("CrossPromo.CooldownSeconds", 28800);

    /// <summary>
    /// Determines whether or not users are able to access the Facebook invitation system.
    /// </summary>
    public static readonly ABVariableBool FACEBOOK_INVITE_AVAILABILITY = new ABVariableBool("Facebook.InviteAvailability", true);

    /// <summary>
    /// Maximum number of awards users can receive per UTC day from inviting Facebook friends.
    /// </summary>
    public static readonly ABVariableInt FACEBOOK_INVITE_LIMIT_PER_DAY = new ABVariableInt("Facebook.InviteLimitPerDay", 10);

    /// <summary>
    /// Minimum hours between Mystery Reward notifications.
    /// </summary>
    public static readonly ABVariableInt NOTIFICATIONS_MIN_HOURS_BETWEEN = new ABVariableInt("Notifications.MinHoursBetween", 2);

    /// <summary>
    /// Maximum number of Mystery Reward notifications per UTC day.
    /// </summary>
    public static readonly ABVariableInt NOTIFICATIONS_MAX_PER_DAY = new ABVariableInt("Notifications.MaxPerDay", 4);

    /// <summary>
    /// If true, attempt background caching of incentivized videos for faster presentation. May be useful if local resume issues remain after the resume/isPlaying fix.
    /// </summary>
    public static readonly ABVariableBool INCENTIVIZED_VIDEO_AD_CACHING_ENABLED = new ABVariableBool("IncentivizedVideoAdCachingEnabled", true);

    /// <summary>
    /// If true, attempt background caching of interstitials for faster presentation.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_CACHING_ENABLED = new ABVariableBool("InterstitialCachingEnabled", true);

    /// <summary>
    /// If true, attempt background caching of interstitial videos for faster presentation.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_VIDEO_CACHING_ENABLED = new ABVariableBool("InterstitialVideoCachingEnabled", false);

    /// <summary>
    /// If true, render and serve all interstitials as per supporting variables.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_AVAILABILITY = new ABVariableBool("InterstitialAvailability", true);

    /// <summary>
    /// Minimum amount of time to wait before allowing another interstitial to display.
    /// </summary>
    public static readonly ABVariableFloat INTERSTITIAL_GLOBAL_COOLDOWN_SECONDS = new ABVariableFloat("InterstitialGlobalCooldownSeconds", 30.0f);

    /// <summary>
    /// Dis/allow interstitial at level load.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_GAME_START = new ABVariableBool("InterstitialPlacementAvailability.GameStart", true);

    /// <summary>
    /// Dis/allow interstitial at idle placement (player has been idle for...).
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_IDLE = new ABVariableBool("InterstitialPlacementAvailability.Idle", true);

    /// <summary>
    /// Dis/allow interstitial at trigger of switch machines.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_MACHINE_CHANGED = new ABVariableBool("InterstitialPlacementAvailability.MachineChanged", true);

    /// <summary>
    /// Dis/allow interstitial at completion of prize line at that machine.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_PRIZE_LINE_COMPLETE = new ABVariableBool("InterstitialPlacementAvailability.PrizeLineComplete", true);

    /// <summary>
    /// Dis/allow interstitial at completion of the machine (all prize lines).
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_MACHINE_COMPLETE = new ABVariableBool("InterstitialPlacementAvailability.MachineComplete", true);

    /// <summary>
    /// Dis/allow interstitial at entering the "machine select" screen.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_SCREEN_MACHINE_ENTER = new ABVariableBool("InterstitialPlacementAvailability.ScreenMachineEnter", true);

    /// <summary>
    /// Dis/allow interstitial at opening "prize lines" tab.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_SCREEN_PRIZE_LINES = new ABVariableBool("InterstitialPlacementAvailability.ScreenPrizeLines", true);

    /// <summary>
    /// Dis/allow interstitial at opening "claws" tab.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_SCREEN_CLAWS = new ABVariableBool("InterstitialPlacementAvailability.ScreenClaws", true);

    /// <summary>
    /// Dis/allow interstitial at exiting the "machine select" scren.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_SCREEN_MACHINE_EXIT = new ABVariableBool("InterstitialPlacementAvailability.ScreenMachineExit", true);

    /// <summary>
    /// Dis/allow interstitial for opening the shop screen  В— excluding coin store.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_SCREEN_SHOP = new ABVariableBool("InterstitialPlacementAvailability.ScreenShop", true);

    /// <summary>
    /// Dis/allow interstitial for warning user they don't have enough coins to make a grab (at game-over). Note: this display in current UX flow will always appear when not enough coins Г—  thus should we ever add another game-over dialogue, the below var will need to be used
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_NOT_ENOUGH_COINS = new ABVariableBool("InterstitialPlacementAvailability.NotEnoughCoins", true);

    /// <summary>
    /// Dis/allow interstitial at the time at which the user initiates a game quit Г—  app minimized, back button, etc.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_AVAILABILITY_ON_QUIT = new ABVariableBool("InterstitialPlacementAvailability.OnQuit", true);

    /// <summary>
    /// Dis/allow video at level load.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_GAME_START = new ABVariableBool("InterstitialPlacementVideoEnabled.GameStart", false);

    /// <summary>
    /// Dis/allow video at idle placement (player has been idle for...).
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_IDLE = new ABVariableBool("InterstitialPlacementVideoEnabled.Idle", false);

    /// <summary>
    /// Dis/allow video at trigger of switch machines.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_MACHINE_CHANGED = new ABVariableBool("InterstitialPlacementVideoEnabled.MachineChanged", false);

    /// <summary>
    /// Dis/allow video at completion of prize line at that machine.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_PRIZE_LINE_COMPLETE = new ABVariableBool("InterstitialPlacementVideoEnabled.PrizeLineComplete", false);

    /// <summary>
    /// Dis/allow video at completion of the machine (all prize lines).
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_MACHINE_COMPLETE = new ABVariableBool("InterstitialPlacementVideoEnabled.MachineComplete", false);

    /// <summary>
    /// Dis/allow video at entering the "machine select" screen.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_SCREEN_MACHINE_ENTER = new ABVariableBool("InterstitialPlacementVideoEnabled.ScreenMachineEnter", false);

    /// <summary>
    /// Dis/allow video at opening "prize lines" tab.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_SCREEN_PRIZE_LINES = new ABVariableBool("InterstitialPlacementVideoEnabled.ScreenPrizeLines", false);

    /// <summary>
    /// Dis/allow video at opening "claws" tab.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_SCREEN_CLAWS = new ABVariableBool("InterstitialPlacementVideoEnabled.ScreenClaws", false);

    /// <summary>
    /// Dis/allow video at exiting the "machine select" scren.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_SCREEN_MACHINE_EXIT = new ABVariableBool("InterstitialPlacementVideoEnabled.ScreenMachineExit", false);

    /// <summary>
    /// Dis/allow video for opening the shop screen  В— excluding coin store.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_SCREEN_SHOP = new ABVariableBool("InterstitialPlacementVideoEnabled.ScreenShop", false);

    /// <summary>
    /// Dis/allow video for warning user they don't have enough coins to make a grab (at game-over). Note: this display in current UX flow will always appear when not enough coins Г—  thus should we ever add another game-over dialogue, the below var will need to be used
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_NOT_ENOUGH_COINS = new ABVariableBool("InterstitialPlacementVideoEnabled.NotEnoughCoins", false);

    /// <summary>
    /// Dis/allow video at the time at which the user initiates a game quit Г—  app minimized, back button, etc.
    /// </summary>
    public static readonly ABVariableBool INTERSTITIAL_PLACEMENT_VIDEO_ENABLED_ON_QUIT = new ABVariableBool("InterstitialPlacementVideoEnabled.OnQuit", false);

    /// <summary>
    /// Dis/allow activation link buttons to rewarded bonuses using Tapjoy.
    /// </summary>
    public static readonly ABVariableBool INCENTIVIZED_GAMIFICATION_PLACEMENTS_ENABLED = new ABVariableBool("IncentivizedGamificationPlacementsEnabled", false);

    /// <summary>
    /// Determines the reward method for Tapjoy. 1 - Complete Action Popup, 2 - HUD Icon Reward, 3 -CoinShop, 4 - Complete Action Popup and Instant Reward
    /// </summary>
    public static readonly ABVariableInt TAPJOY_REWARD_METHOD = new ABVariableInt("TapjoyRewardMethod", 1);

    /// <summary>
    /// Determines whether or not the Tapjoy button feature will activate
    /// </summary>
    public static readonly ABVariableBool TAPJOY_BUTTON_HIGHLIGHT_ENABLED = new ABVariableBool("Tapjoy.ButtonHighlightEnabled", true);

    /// <summary>
    /// Consecutive grabs required to turn the Tapjoy button blue.
    /// </summary>
    public static readonly ABVariableInt TAPJOY_BUTTON_HIGHLIGHT_ACTIVATE_THRESHOLD = new ABVariableInt("Tapjoy.ButtonHighlightActivateThreshold", 5);

    /// <summary>
    /// Coin grabs required to reset the Tapjoy button highlight.
    /// </summary>
    public static readonly ABVariableInt TAPJOY_BUTTON_HIGHLIGHT_DEACTIVATE_THRESHOLD = new ABVariableInt("Tapjoy.ButtonHighlightDeactivateThreshold", 8);

    /// <summary>
    /// Controls the volume of metrics sent to Leanplum analytics service.
    /// Normal - includes basic events necessary to reflect the way the game is played, and to diagnose a player's progress through the game.
    /// High - includes every event that defines a meaningful shift in the way a player interacts with the game, such as placing a claw, or selecting a button.
    /// Critical - includes emergency events that may signifiy widespread technical problems, such as reattempting login, or buy errors.
    /// </summary>
    static readonly ABVariableInt METRICS_LEVEL = new ABVariableInt("CoreTech.MetricsLevel", 30);

    /// <summary>
    /// Determines whether or not to send metrics to Leanplum. Useful for turning off all Leanplum tracking in the field. If false, game client will not attempt to contact Leanplum API.
    /// </summary>
    public static readonly ABVariableBool LEANPLUM_METRICS_ENABLED = new ABVariableBool("SendLeanplumMetrics", true);

    /// <summary>
    /// List of event keys that are to be disabled from being sent in semicolon separated format. Uses Leanplum.Event(key)
    /// </summary>
    public static readonly ABVariableString LEANPLUM_DISABLED_EVENTS = new ABVariableString("DisabledMetricEvents", string.Empty);

    /// <summary>
    /// This is the percentage chance that an event will be sent to Leanplum. For example, if this value is 10, then 1 in 10 events will be sent.
    /// </summary>
    public static readonly ABVariableInt RANDOM_SAMPLING_THRESHOLD_LEANPLUM = new ABVariableInt("CoreTech.Metrics.RandomSamplingThreshold.Leanplum", 100);

    /// <summary>
    /// This is the percentage chance that an event will be sent to DalroMex. For example, if this value is 10, then 1 in 10 events will be sent.
    /// </summary>
    public static readonly ABVariableInt RANDOM_SAMPLING_THRESHOLD_DALROMEX = new ABVariableInt("CoreTech.Metrics.RandomSamplingThreshold.DalroMex", 100);

    /// <summary>
    /// Returns the MetricsLevel enum corresponding to the METRICS_LEVEL A/B parameter, or to MetricsLevel.Normal if there is an error.
    /// </summary>
    public static MetricsLevel MetricsLevel
    {
        get
        {
            MetricsLevel value = (MetricsLevel)METRICS_LEVEL.Value;
            return Enum.IsDefined(typeof(MetricsLevel), value) ? value : MetricsLevel.Normal;
        }
    }
    //---------------------------------------------End Of Variables---------------------------------------------        

    private static bool s_initialize_called = false;

    /// <summary>
    /// The version of the cross-promo being displayed.
    /// </summary>
    public static readonly ABVariableString CROSS_PROMO_VERSION = new ABVariableString("CrossPromo.CrossPromoVersion", "uninitialized");

    /// <summary>
    /// An ordered list of campaign names to attempt to serve cross-promotions from.
    /// </summary>
    public static readonly ABVariableArrayString CROSS_PROMO_CAMPAIGN_WATERFALL = new ABVariableArrayString("CrossPromo.CrossPromoCampaignWaterfall", new string[] { "uninitialized" });

    //Called when all A/B variables are initialized
    public static void initialize()
    {
        if (s_initialize_called)
            return;
        s_initialize_called = true;
    }

    /// <summary>
    /// Returns the A/B variable with the given name, null if not found.
    /// </summary>
    public static ABVariableBase find(string name)
    {
        return ABVariableBase.find(name);
    }

    /// <summary>
    /// Returns the value of this bool A/B variable if found, otherwise on_fail_value
    /// </summary>
    public static bool get_bool(string name, bool? on_fail_value = null)
    {
        ABVariableBool variable = ABVariableBase.find(name) as ABVariableBool;
        return variable == null ? on_fail_value.GetValueOrDefault() : variable.Value;
    }

    /// <summary>
    /// Returns the value of this int A/B variable if found, otherwise on_fail_value
    /// </summary>
    public static int get_int(string name, int? on_fail_value = null)
    {
        ABVariableInt variable = ABVariableBase.find(name) as ABVariableInt;
        return variable == null ? on_fail_value.GetValueOrDefault() : variable.Value;
    }

    /// <summary>
    /// Returns the value of this float A/B variable if found, otherwise on_fail_value
    /// </summary>
    public static float get_float(string name, float? on_fail_value = null)
    {
        ABVariableFloat variable = ABVariableBase.find(name) as ABVariableFloat;
        return variable == null ? on_fail_value.GetValueOrDefault() : variable.Value;
    }

    /// <summary>
    /// Returns the value of this string A/B variable if found, otherwise on_fail_value
    /// </summary>
    public static string get_string(string name, string on_fail_value = null)
    {
        ABVariableString variable = ABVariableBase.find(name) as ABVariableString;
        return variable == null ? on_fail_value : variable.Value;
    }

    /// <summary>
    /// Returns the value of this string[] A/B variable if found, otherwise on_fail_value
    /// </summary>
    public static string[] get_string_array(string name, string[] on_fail_value = null)
    {
        ABVariableArrayString variable = ABVariableBase.find(name) as ABVariableArrayString;
        return variable == null ? on_fail_value : variable.Value;
    }
}
