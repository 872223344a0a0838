/*
 * Holds the game's on-screen text as constants and enum-keyed lookup tables, and builds display
 * strings from them and from live game state. The build_ methods turn resource amounts, loot tags,
 * claw bonuses, objectives and rewards into text, mostly by picking a singular or plural form and
 * filling the placeholders of the constants above. build_plurality is the shared step that picks
 * the word for a resource type. Several description methods read singletons for the player,
 * resources, machines, prize lines and missions, so they need those to exist first. Most missing
 * lookups fall back to ERROR_TODO text instead of throwing; the one mutable field is the last
 * loading-tip index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Every member is static and shared. The placeholder count in each format string must match the
/// arguments that string.Format is given, both by the builders here and by any other caller.
/// </summary>
public static class StringDefinitions
{
	// Titles
    public const string DEBUG_TITLE_OFFER_WALL = "Offer Wall";
    public const string DEBUG_TITLE_VIDEO_AD = "Video Ad";
    public const string DEBUG_TITLE_OFFER_LOOP_SUPPRESSED = "Offer Loop Suppressed";
	public const string DEBUG_DESCRIPTION_NETWORK_CONNECTED = "Connected to Internet";
	public const string DEBUG_DESCRIPTION_NETWORK_LOST = "Lost Internet Connection";
	/// <summary>
	/// An embedded \n splits the text over two lines. Later constants use the same convention, with
	/// \n\n leaving a blank line between paragraphs.
	/// </summary>
	public const string DEBUG_DESCRIPTION_OFFER_WALL = "Did you complete\nan offer?";
    public const string DEBUG_DESCRIPTION_VIDEO_AD = "Did you watch\nthe video ad?";

	public const string CROSS_PROMO_TOASTER_PLACEMENT = "toaster";
	public const string CROSS_PROMO_POPTART_PLACEMENT = "poptart";

    public const string ERROR_BILLING_NOT_AVAILABLE = "Billing is not yet available.";
    public const string ERROR_CANT_SELL_LAST_PRIZE = "You can't sell your last {0}!";
    public const string ERROR_CANT_SELL_LAST_CLAW = "You can't sell your last Claw!";
    public const string ERROR_CANT_ACTIVATE_CLAW = "Could not activate claw!";
    public const string ERROR_CANT_UPGRADE_ATTRIBUTE = "Can't update attribute!\nIt's already {0} / {1}.";
    public const string ERROR_INVENTORY_FULL = "Inventory Full!";
    public const string ERROR_MAX_BOOSTS_ACTIVE = "You already have the maximum amount of active Boosts!";
    public const string ERROR_NO_INTERNET = "Internet Connection Required";
    /// <summary>
    /// The {0} fills the "costs {0} each grab" sentence, so the caller must pass one argument; the
    /// blank lines split the message into three paragraphs.
    /// </summary>
    public const string ERROR_NOT_ENOUGH_CURRENCY_LIMITED = "You don't have enough Coins.\n\nThis machine costs {0} each grab.\n\nWait or buy some more!";
    public const string ERROR_NOT_ENOUGH_CURRENCY_PRIMARY = "You don't have enough Tickets.\n\nCollect more capsules or sell some Prizes.";
    public const string ERROR_NOT_ENOUGH_CURRENCY_PREMIUM = "You don't have enough Gems.\n\nBuy some more!";
    public const string ERROR_OVER_BIN = "Can't grab over the collection bin.";
    public const string ERROR_TODO = "TODO: {0}";
    
    public const string FACEBOOK_FEED_NAME_CLAW_MAXED = "Claw Upgraded";
    public const string FACEBOOK_FEED_NAME_JACKPOT = "Jackpot!";
    public const string FACEBOOK_FEED_NAME_LEVEL_UP = "Level Up";
    public const string FACEBOOK_FEED_NAME_LOGIN_REWARD = "Loyalty Bonus";
    public const string FACEBOOK_FEED_NAME_MACHINE_COMPLETE = "{0} Completed";
    public const string FACEBOOK_FEED_NAME_MACHINE_UNLOCKED = "{0} Unlocked";
    public const string FACEBOOK_DESCRIPTION_CLAW_MAXED = "I fully upgraded my {0} to Level {1}!";
    public const string FACEBOOK_DESCRIPTION_JACKPOT = "I hit the Jackpot on the Prize Wheel!";
    public const string FACEBOOK_DESCRIPTION_INVITE_LIMIT = "You have sent the max number of invites for today.\n\nSend some more tomorrow!";
    public const string FACEBOOK_DESCRIPTION_LEVEL_UP = "I reached Level {0}!";
    public const string FACEBOOK_DESCRIPTION_LOGIN_REWARD = "I collected {0} for playing today!";
    public const string FACEBOOK_DESCRIPTION_MACHINE_COMPLETE = "I finally completed all of my {0} collections!";
    public const string FACEBOOK_DESCRIPTION_MACHINE_UNLOCKED = "I just unlocked the {0} machine!";

    public const string TITLE_CLAWS = "Claws";
    public const string TITLE_CONGRATULATIONS = "Congratulations!";
    public const string TITLE_ERROR = "Error";
    /// <summary>
    /// Takes two format arguments, filling the two lines of the title in order.
    /// </summary>
    public const string TITLE_EXCHANGE_PRIZE = "Exchange one {0}\nfor {1} Tickets";
    public const string TITLE_FACEBOOK_APP_REQUEST = "Invite friends to play Prize Claw 2!";
    public const string TITLE_FACEBOOK = "Facebook";
    public const string TITLE_FACEBOOK_SHARE = "Share with Friends";
    public const string TITLE_INVALID_GRAB = "Invalid Grab";
    public const string TITLE_MISSIONS = "Missions";
    public const string TITLE_NOT_ENOUGH = "Not Enough {0}!";
    public const string TITLE_PLAYER_RESOURCE_OFFER = "Want more {0}?";
    public const string TITLE_PURCHASE = "Purchase";
    public const string TITLE_SELECT_SAVED_GAME = "Select Saved Game";
    public const string TITLE_SELL = "Sell";

    // Labels
    public const string LABEL_CONNECTING = "Connecting...";
    public const string LABEL_FACEBOOK_INVITE_FRIENDS = "Invite Friends";
    public const string LABEL_FACEBOOK_LOGIN = "Connect";
    public const string LABEL_FACEBOOK_LOGOUT = "Logout";
    public const string LABEL_GOOGLE_LOGIN = "Sign in";
    public const string LABEL_GOOGLE_LOGOUT = "Sign out";
    /// <summary>
    /// Singular and plural pair. Nothing in this class chooses between them, so the caller has to
    /// pick by the count.
    /// </summary>
    public const string LABEL_MINUTE = "{0} Minute";
    public const string LABEL_MINUTES = "{0} Minutes";

    // Flyoffs
    public const string FLYOFF_NEW_CLAW = "New Claw!";

    // Resources
    public const string CURRENCY_LIMITED = "Coin";
    public const string CURRENCY_LIMITED_PLURAL = "Coins";
    public const string CURRENCY_PRIMARY = "Ticket";
    public const string CURRENCY_PRIMARY_PLURAL = "Tickets";
    public const string CURRENCY_PREMIUM = "Gem";
    public const string CURRENCY_PREMIUM_PLURAL = "Gems";
    /// <summary>
    /// XP has a single form. build_plurality returns it for any quantity, so 1 gives "1 XP" and 50
    /// gives "50 XP".
    /// </summary>
    public const string RESOURCE_XP = "XP";
    
    /// <summary>
    /// Also the whole text that build_string returns for exactly one spin, with no number in front,
    /// so a reward of one spin reads "Free Spin" rather than "1 Free Spin".
    /// </summary>
    public const string PRIZE_WHEEL_SPIN = "Free Spin";
    public const string PRIZE_WHEEL_SPIN_PLURAL = "Free Spins";

    // Descriptions
    public const string DESCRIPTION_AD_REMOVAL = "Any purchase of {0} removes ads forever!";
    /// <summary>
    /// Takes two arguments; the _MAX variant below takes only one.
    /// </summary>
    public const string DESCRIPTION_CLAW_LEVEL = "Level {0} / {1}";
    public const string DESCRIPTION_CLAW_LEVEL_MAX = "Level {0}";
    public const string DESCRIPTION_CLAW_MAXED = "Fully Upgraded!";
    public const string DESCRIPTION_CLAWS_COMING_SOON = "Claw customization is coming! Check back soon!";
    public const string DESCRIPTION_CLAWS_LOCKED = "Unlocks at level {0}!\n\nCollect and upgrade Claws with awesome special powers!";
    public const string DESCRIPTION_CLAWS_LOW_INVENTORY = "First collect a Claw capsule, then you can upgrade its unique special abilities!";
    public const string DESCRIPTION_COMPLETE = "Complete";
    public const string DESCRIPTION_CONFIRM_PURCHASE = "Purchase {0} for {1}?";
    public const string DESCRIPTION_CONFIRM_SELL = "Sell {0} for {1}?";
    public const string DESCRIPTION_CONNECT_FOR_MISSIONS = "Connect to the Internet for more Missions!";
    public const string DESCRIPTION_CURRENCY_LIMITED_AT_MAX = "You cannot collect your Bonus until you have less than {0} Coins.";
    public const string DESCRIPTION_CURRENCY_OFFER_INCOMPLETE = "Completed offers may take some time to process.";
    public const string DESCRIPTION_CURRENCY_OFFER_SUCCESS = "Complete more offers to earn more!";
    /// <summary>
    /// Singular/plural pair like DESCRIPTION_YOU_WON below. The singular one supplies "a" itself,
    /// so its argument should not already carry an article.
    /// </summary>
    public const string DESCRIPTION_EARNED = "You earned a {0}!";
    public const string DESCRIPTION_EARNED_PLURAL = "You earned {0}!";
    public const string DESCRIPTION_FACEBOOK_APP_REQUEST = "Come play Prize Claw 2 with me!";
    public const string DESCRIPTION_FACEBOOK_INVITE_MAXED = "You've reached the Max Coin Bonus from friends!";
    public const string DESCRIPTION_FACEBOOK_LOGIN = "Connect to Facebook for perks from your friends!";
    public const string DESCRIPTION_FACEBOOK_LOGIN_REWARD = "Connect to Facebook for an instant reward and perks as your friends join too!";
    public const string DESCRIPTION_FACEBOOK_LOGOUT = "Disconnect from Facebook?\n\nYou'll miss out on great bonuses from your friends!";
    /// <summary>
    /// The singular line has the count written in. Only the _PLURAL variant below takes a {0}.
    /// </summary>
    public const string DESCRIPTION_FACEBOOK_NEXT_REWARD = "Next upgrade with 1 new friend!";
    public const string DESCRIPTION_FACEBOOK_NEXT_REWARD_PLURAL = "Next upgrade with {0} new friends!";
    public const string DESCRIPTION_FREE_CURRENCY_LOCKED  = "You can earn more {0} for FREE once you reach level {1}!";
    public const string DESCRIPTION_INCOMPLETE = "Incomplete";
    public const string DESCRIPTION_LEVEL_CAP = "You have reached the MAX level! Go outside and stretch your legs, you've earned it!";
    public const string DESCRIPTION_LOGIN_REWARD = "{0}\nShare your achievement with your friends!";
    public const string DESCRIPTION_MACHINE_COMPLETE = "{0} Completed!";
    public const string DESCRIPTION_MAX_BOOSTS = "You may have {0} active Boosts.";
    public const string DESCRIPTION_MISSION_SYSTEM_LOCKED = "Missions unlock\nat level {0}!";
    public const string DESCRIPTION_MISSIONS_COMING_SOON = "Missions are coming! Check back soon!";
    public const string DESCRIPTION_MISSIONS_LEVEL_LOCKED = "More Missions\nunlock at level {0}!";
    public const string DESCRIPTION_NUM_BOOSTS = "{0} Boosts";
    /// <summary>
    /// Like the friend pair above, only the plural form takes the count as {0}.
    /// </summary>
    public const string DESCRIPTION_ONE_VIDEO_TO_GO = "1 video to go!";
    public const string DESCRIPTION_NUM_VIDEOS_TO_GO = "{0} videos to go!";
    public const string DESCRIPTION_PLAYER_RESOURCE_OVERFLOW = "You've maxed your resource!\n\n{0}";
    public const string DESCRIPTION_PRIZE_LINE_STATUS = "{0} of {1}";
    public const string DESCRIPTION_PRIZE_WHEEL = "SPIN the Prize Wheel for a chance to win rare PRIZES and more!";
    public const string DESCRIPTION_YOU_WON = "You won a {0}!";
    public const string DESCRIPTION_YOU_WON_PLURAL = "You won {0}!";
    public const string DESCRIPTION_UNLOCK_LEVEL = "Unlocks at\nLevel {0}";
    public const string DESCRIPTION_WATCH_MORE_VIDEOS = "Watch more videos and earn more {0}!";
    public const string DESCRIPTION_WATCH_VIDEOS_CANCELLED = "You must finish watching the video to earn {0}.";

    // Machine Text
	public static readonly Dictionary<MachineType, string> MACHINE_CHARACTER_TEXT = new Dictionary<MachineType, string>()
	{
		{ MachineType.Arcade, "Set a high score at the local Arcade!" },
		{ MachineType.Boardwalk, "Take a stroll on the Boardwalk and enjoy the seaside attractions!" },
		{ MachineType.DeepSea, "Explore an underwater wonderland filled with sunken treasure!" },
		{ MachineType.LostRuins, "Discover hidden riches deep within the jungle!" },
		{ MachineType.FantasyLand, "Experience an adventure fit for a king!" },
		{ MachineType.StarryNile, "Roam the sands in search of ancient secrets!" },
		{ MachineType.Invalid, "TODO: MachineType.Invalid Character Text" }
	};

	/// <summary>
	/// Public and read by other code. It covers three boost types only, so reading a different key
	/// through the indexer would throw KeyNotFoundException.
	/// </summary>
	public static readonly Dictionary<BoostType, string> DESCRIPTIONS_BOOST = new Dictionary<BoostType, string>()
	{
		{ BoostType.ResourceMultiplier, "Doubles the rewards inside treasure capsules!" },
		{ BoostType.MagnetClaw, "Grab multiple items at once with a magnetized claw!" },
		{ BoostType.FastRope, "Increases claw speed for faster item collection!" }
	};

	/// <summary>
	/// Has the same ten keys as DISPLAY_NAMES_CLAW_BONUS. Keep the two tables in step when adding a
	/// bonus type, or one of them will be missing text for it.
	/// </summary>
	public static readonly Dictionary<ClawBonusType, string> DESCRIPTIONS_CLAW_BONUS = new Dictionary<ClawBonusType, string>()
	{
		{ ClawBonusType.PlayerResourceRandom, "Each grab has a chance to award Coins, Tickets, and XP!  Higher levels give more resources!" },
		{ ClawBonusType.BoostResourceMultiplier, "Each grab has a chance to give you the Resource Doubler Boost!  Higher levels add extra time to the boost!" },
		{ ClawBonusType.BoostMagnetClaw, "Each grab has a chance to give you the Magnet Claw Boost!  Higher levels add extra time to the boost!" },
		{ ClawBonusType.BoostFastRope, "Each grab has a chance to give you the Fast Claw Boost!  Higher levels add extra time to the boost!"},
		{ ClawBonusType.Random, "Each grab has a chance to cause random effects!  Higher levels activate more powerful effects!" },
		{ ClawBonusType.PowerTornado, "Each grab has a chance to spawn a rampaging tornado that collects items!  Higher levels create longer lasting tornadoes!" },
		{ ClawBonusType.PowerSpawnUncommonLoot, "Each grab has a chance to spawn rare items for you to collect!  Higher levels increase the chance for more rare items to appear!" },
		{ ClawBonusType.PowerExplosion, "Each grab has a chance to explode, sending items flying!  Higher levels increase the chance for more explosions!" },
		{ ClawBonusType.PowerAcquisitionRandom, "Each grab has a chance to collect several random items from the machine!  Higher levels increase the chance to collect even more items!" },
		{ ClawBonusType.PowerLightning, "Each grab has a chance to cause lightning to strike nearby treasure capsules and collect them!  Higher levels increase the chance for more lightning strikes!" }
	};

	/// <summary>
	/// Private and read only by build_string(ClawBonusType), which returns ERROR_TODO text for any
	/// key missing here.
	/// </summary>
	private static readonly Dictionary<ClawBonusType, string> DISPLAY_NAMES_CLAW_BONUS = new Dictionary<ClawBonusType, string>()
	{
		{ ClawBonusType.PlayerResourceRandom, "Lucky Loot" },
		{ ClawBonusType.BoostResourceMultiplier, "Capsule Hunter" },
		{ ClawBonusType.BoostMagnetClaw, "Magnetic Grip" },
		{ ClawBonusType.BoostFastRope, "Hyperdrive"},
		{ ClawBonusType.Random, "Wild Card" },
		{ ClawBonusType.PowerTornado, "Clawnado" },
		{ ClawBonusType.PowerSpawnUncommonLoot, "Rare Reward" },
		{ ClawBonusType.PowerExplosion, "Explosive Grabs" },
		{ ClawBonusType.PowerAcquisitionRandom, "Multi-Collect" },
		{ ClawBonusType.PowerLightning, "Lightning Storm" }
	};

	/// <summary>
	/// Used by build_string(LootTag, quantity) when the quantity is 1 or less. Its keys match
	/// LOOT_TAG_NAME_PLURAL one for one.
	/// </summary>
	private static readonly Dictionary<LootTag, string> LOOT_TAG_NAME_SINGULAR = new Dictionary<LootTag, string>()
	{
		{ LootTag.Bear, "Bear" },
		{ LootTag.Dog, "Dog" },
		{ LootTag.Cat, "Cat" },
		{ LootTag.Bird, "Bird" },
		{ LootTag.Pony, "Pony" },
		{ LootTag.Monkey, "Monkey" },
		{ LootTag.Food, "Food" },
		{ LootTag.Fish, "Fish" },
		{ LootTag.Mouse, "Mouse" },
		{ LootTag.Bunny, "Bunny" },
		{ LootTag.Reptile, "Reptile" }
	};

	/// <summary>
	/// Chosen only when the quantity is above 1. Food has the same word in both tables, so "Collect
	/// 3 Food" still reads correctly.
	/// </summary>
	private static readonly Dictionary<LootTag, string> LOOT_TAG_NAME_PLURAL = new Dictionary<LootTag, string>()
	{
		{ LootTag.Bear, "Bears" },
		{ LootTag.Dog, "Dogs" },
		{ LootTag.Cat, "Cats" },
		{ LootTag.Bird, "Birds" },
		{ LootTag.Pony, "Ponies" },
		{ LootTag.Monkey, "Monkeys" },
		{ LootTag.Food, "Food" },
		{ LootTag.Fish, "Fishes" },
		{ LootTag.Mouse, "Mice" },
		{ LootTag.Bunny, "Bunnies" },
		{ LootTag.Reptile, "Reptiles" }
	};

	/// <summary>
	/// The placeholders must match build_description(PlayerResourceType). CurrencyLimited takes {0}
	/// the grab cost and {1} the bonus text. XP takes {0} the progress text. PrizeWheelSpin takes
	/// {0} the count and {1} the word. The Primary and Premium entries are returned as they are,
	/// without formatting.
	/// </summary>
	private static Dictionary<PlayerResourceType, string> DESCRIPTIONS_RESOURCES = new Dictionary<PlayerResourceType, string>()
	{
		{ PlayerResourceType.CurrencyLimited, "Each grab costs you {0} on this machine. You get more Coins over time, and you can collect them from the machine selection screen!\n\nCoin Bonus: {1} " },
		{ PlayerResourceType.CurrencyPrimary, "Tickets are used to upgrade your Claw!  Collect capsules or exchange Prizes to get more!" },
		{ PlayerResourceType.CurrencyPremium, "Gems are used to spin the Prize Wheel and to purchase Coins and Boosts." },
		{ PlayerResourceType.XP, "Collect items to gain XP and Level Up!\nThis will unlock features and new Machines with unique Prizes!\n\nLevel Progress:\n{0} XP"},
		{ PlayerResourceType.PrizeWheelSpin, "You have {0} {1}!"}
	};

	/// <summary>
	/// Brief variants for the same keys. The CurrencyLimited entry takes only the raw bonus amount.
	/// The XP entry has no placeholder, so string.Format ignores the progress text passed to it.
	/// </summary>
	private static readonly Dictionary<PlayerResourceType, string> DESCRIPTIONS_RESOURCES_BRIEF = new Dictionary<PlayerResourceType, string>()
	{
		{ PlayerResourceType.CurrencyLimited, "Use Coins to make grabs and collect items.\n\nCoin Bonus: {0} Coins" },
		{ PlayerResourceType.CurrencyPrimary, "Tickets are used to upgrade your Claw!" },
		{ PlayerResourceType.CurrencyPremium, "Gems are used to purchase Coins, Boosts, and to spin the Prize Wheel" },
		{ PlayerResourceType.XP, "Gain more XP by collecting items and you will level up over time!" },
		{ PlayerResourceType.PrizeWheelSpin, "{0} {1}!"}
	};

	/// <summary>
	/// Read when build_description(PrizeLineBonusType) is called with brief false. It has the same
	/// ten keys as the brief table below.
	/// </summary>
	private static readonly Dictionary<PrizeLineBonusType, string> DESCRIPTIONS_PRIZE_LINE_BONUS = new Dictionary<PrizeLineBonusType, string>()
	{
		{ PrizeLineBonusType.RegenAmount, "Increases the number of Coins in your Coin Bonus!\nHigher ranks increase this more!" },
		{ PrizeLineBonusType.RegenTotalTime, "Increases how fast your Coin Bonus is ready to collect!\nHigher ranks increase this more!" },
		{ PrizeLineBonusType.AcquisitionResourceLimited, "Increases the number of Coins in Capsules!\nHigher ranks increase this more!" },
		{ PrizeLineBonusType.AcquisitionResourcePrimary, "Increases the number of Tickets in Capsules!\nHigher ranks increase this more!" },
		{ PrizeLineBonusType.AcquisitionRewardXp, "Increases the XP gained from all items!\nHigher ranks increase this more!" },
        { PrizeLineBonusType.ImprovedClawFind, "Increases the chance to find better Claws!\nHigher ranks further improve average Claw quality!" },
		{ PrizeLineBonusType.SpawnRandomRarePrize, "Increases the number of rare Prizes that appear!\nHigher ranks increase this more!" },
		{ PrizeLineBonusType.BoostDurationResourceMultiplier, "Increases the duration of collected Resource Doubler Boosts!\nHigher ranks increase this more!" },
		{ PrizeLineBonusType.BoostDurationMagnetClaw, "Increases the duration of collected Magnet Claw Boosts!\nHigher ranks increase this more!" },
		{ PrizeLineBonusType.BoostDurationFastRope, "Increases the duration of collected Fast Claw Boosts!\nHigher ranks increase this more!" }
	};

	/// <summary>
	/// The short one-line forms, chosen when brief is true.
	/// </summary>
	private static readonly Dictionary<PrizeLineBonusType, string> DESCRIPTIONS_PRIZE_LINE_BONUS_BRIEF = new Dictionary<PrizeLineBonusType, string>()
	{
		{ PrizeLineBonusType.RegenAmount, "More Coins in your Coin Bonus!" },
		{ PrizeLineBonusType.RegenTotalTime, "Coin Bonus is ready faster!" },
		{ PrizeLineBonusType.AcquisitionResourceLimited, "More Coins in Capsules!" },
		{ PrizeLineBonusType.AcquisitionResourcePrimary, "More Tickets in Capsules!" },
		{ PrizeLineBonusType.AcquisitionRewardXp, "More XP gained from all items!" },
        { PrizeLineBonusType.ImprovedClawFind, "Increases the chance to find better Claws!" },
		{ PrizeLineBonusType.SpawnRandomRarePrize, "More rare Prizes appear!" },
		{ PrizeLineBonusType.BoostDurationResourceMultiplier, "Resource Doubler Boost lasts longer!" },
		{ PrizeLineBonusType.BoostDurationMagnetClaw, "Magnet Claw Boost lasts longer!" },
		{ PrizeLineBonusType.BoostDurationFastRope, "Fast Claw Boost lasts longer!" }
	};

	/// <summary>
	/// Starts at -1, which no index can equal, so the first call accepts any entry. Later calls
	/// compare against the index returned last time.
	/// </summary>
	private static int s_last_string_index = -1;
	/// <summary>
	/// The pool that get_loading_screen_string picks from. Game tips, loading phrases and taglines
	/// are all drawn from it with equal weight.
	/// </summary>
	private static readonly List<string> LOADING_TEXT = new List<string>()
	{
		"Prize Line bonuses grow stronger with each rank.",
		"Prize Line bonuses are combined across machines!",
		"Spin the Prize Wheel for amazing rewards!",
		"The Prize Wheel's Jackpot increases with every spin!",
		"Capsules contain random rewards.",
		"The number of stars on a Prize show how rare it is.",
		"You can toggle sound on and off in the options menu.",
		"Receiving a boost more than once will extend its duration.",
		"Check back often to get free coins from your Coin Bonus!",
		"Each machine has a different Coin cost to grab.",
		"Come play every day to get a daily reward!",
		"If you miss a day, your daily reward resets.",
		"Use Tickets to upgrade your Claw!",
		"Claws can have up to 4 different special abilities!",
		"Tornadoes collect items for you!",
		"Explosions can toss items into the collection bin!",
		"Lightning Strikes only open Capsules!",
		"You can sell extra Prizes and Claws for Tickets!",
		"Collect up to 4 items at once with the Magnet Claw Boost!",
		"The Treasure Doubler Boost doubles Capsule rewards!",
		"Glowing capsules have double rewards!",
		"The Fast Claw Boost helps you collect items faster!",
		"Higher level machines give you better rewards!",
		"Add Facebook friends to permanently increase your Coin Bonus!",
		"Each machine has 36 Trophies to collect!",
		"Collecting Prize Line Trophies gives you powerful bonuses!",
		"Collect your Coin Bonus on the machine selection screen.",

		"Filling Machine...",
		"Arranging Prizes...",
		"Minting Coins...",
		"Printing Tickets...",
		"Polishing Gems...",

		"Collect 'em all!",
		"Do you even lift?",
		"Claw-dropping action!",
		"Gripping gameplay!",
		"Fun is up for grabs!",
		"You can't escape the long arm of the claw!",
		"Good luck, have fun!"};

	/// <summary>
	/// Returns a random entry from LOADING_TEXT that differs from the one returned by the previous
	/// call, by redrawing until the index changes. The last index is kept in a static field, so the
	/// rule holds across every caller.
	/// </summary>
	public static string get_loading_screen_string()
	{
		int index = 0;
		do
		{
			// The integer Range excludes its upper bound, so index runs from 0 to Count - 1 and is
			// always valid for the list.
			index = UnityEngine.Random.Range(0, LOADING_TEXT.Count);
		} while (index == s_last_string_index);
		// Saved only after a distinct index is found, so the next call avoids this entry.
		s_last_string_index = index;
		return LOADING_TEXT[index];
	}

	public static string build_string(ClawBonusType claw_bonus_type)
	{
		if(DISPLAY_NAMES_CLAW_BONUS.ContainsKey(claw_bonus_type))
			return DISPLAY_NAMES_CLAW_BONUS[claw_bonus_type];
		return string.Format(ERROR_TODO, claw_bonus_type.ToString());
	}

	/// <summary>
	/// Forwards the reward's type and amount, so a RewardResource with 3 Gems and sign 1 gives "+3
	/// Gems".
	/// </summary>
	public static string build_string(RewardResource reward, int sign = 0)
	{
		return build_string(reward.ResourceType, reward.Amount, sign);
	}

	/// <summary>
	/// Same as the RewardResource overload, but uses the change amount, which can be negative.
	/// </summary>
	public static string build_string(PlayerResourceChangeData data, int sign = 0)
	{
		return build_string(data.ResourceType, data.ChangeAmount, sign);
	}

	/// <summary>
	/// Builds "&lt;amount&gt; &lt;word&gt;". sign only matters for positive amounts: a positive
	/// sign adds "+", a negative sign adds "-". A negative quantity already gets its "-" from
	/// ToString. For example 1500 Coins with sign 1 gives "+1,500 Coins", and -1 Ticket gives "-1
	/// Ticket".
	/// </summary>
	public static string build_string(PlayerResourceType resource_type, int quantity, int sign = 0)
	{
		// One spin is written as the bare word "Free Spin", skipping the number and any sign.
		if(resource_type == PlayerResourceType.PrizeWheelSpin && quantity == 1)
			return PRIZE_WHEEL_SPIN;

		// "N0" adds group separators and drops decimals, following the current culture, so 1500
		// becomes "1,500" under an English culture.
		string source = quantity.ToString("N0");
		// Zero never gets a sign, so 0 with sign 1 stays "0 Coins".
		if(quantity > 0 && sign != 0)
			source = (sign < 0 ? "-" : "+") + source;
		
		// build_plurality uses the absolute value, so -1 gives "Coin" and 0 gives "Coins".
		source += " " + build_plurality(resource_type, quantity);
		return source;
	}

	/// <summary>
	/// Returns only the tag's name, with no number. The plural is used when the quantity is above
	/// 1, so 2 Mouse tags give "Mice", while 1, 0 or a negative give "Mouse".
	/// </summary>
	public static string build_string(LootTag tag, int quantity)
	{
		string result = null;
		// TryGetValue leaves result null on a miss, so the code falls through to the ERROR_TODO
		// text below.
		if((quantity > 1 ? LOOT_TAG_NAME_PLURAL : LOOT_TAG_NAME_SINGULAR).TryGetValue(tag, out result))
			return result;
		return String.Format(ERROR_TODO, tag.ToString());
	}

	/// <summary>
	/// Builds a bonus line such as "+ 1,500 Bonus Coins" after a fixed leading tag. The "+ " is
	/// always added whatever the sign, and the word comes from build_plurality.
	/// </summary>
	public static string build_bonus_string(PlayerResourceType resource_type, int quantity)
	{
		return "[12ff00]+ " + quantity.ToString("N0") + " Bonus " + build_plurality(resource_type, quantity);
	}

	public static string build_plurality(PlayerResourceType resource_type, int quantity = 0)
	{
		// Abs makes -1 singular, matching the way build_string prints negative changes.
		bool plural = Mathf.Abs(quantity) != 1;
	
		if(resource_type == PlayerResourceType.CurrencyLimited)
			return plural ? CURRENCY_LIMITED_PLURAL : CURRENCY_LIMITED;
		if(resource_type == PlayerResourceType.CurrencyPrimary)
			return plural ? CURRENCY_PRIMARY_PLURAL : CURRENCY_PRIMARY;
		if(resource_type == PlayerResourceType.CurrencyPremium)
			return plural ? CURRENCY_PREMIUM_PLURAL : CURRENCY_PREMIUM;
		if(resource_type == PlayerResourceType.XP)
			return RESOURCE_XP;
		if(resource_type == PlayerResourceType.PrizeWheelSpin)
			return plural ? PRIZE_WHEEL_SPIN_PLURAL : PRIZE_WHEEL_SPIN;

		// No Unity Mathf call can reach here; only resource types not tested above do.
		return string.Format(ERROR_TODO, resource_type.ToString());
	}

	/// <summary>
	/// Picks the full or brief table for a prize line bonus. A type found in neither gives
	/// ERROR_TODO text, not an exception.
	/// </summary>
	public static string build_description(PrizeLineBonusType bonus_type, bool brief = false)
	{
		string result = null;
		Dictionary<PrizeLineBonusType, string> dictionary = brief ? DESCRIPTIONS_PRIZE_LINE_BONUS_BRIEF : DESCRIPTIONS_PRIZE_LINE_BONUS;
		// result stays null on a miss, so the missing key is reported through ERROR_TODO instead
		// of being returned.
		if(!dictionary.TryGetValue(bonus_type, out result))
		{
			return string.Format(ERROR_TODO, bonus_type.ToString());
		}
		return result;
	}

	/// <summary>
	/// Fills the resource description with live values from singletons. Only CurrencyLimited,
	/// PrizeWheelSpin and XP look at brief or are formatted. Any other type returns its full text
	/// directly from DESCRIPTIONS_RESOURCES, which throws KeyNotFoundException if the type has no
	/// entry there.
	/// </summary>
	public static string build_description(PlayerResourceType resource_type, bool brief = false)
	{
		if(resource_type == PlayerResourceType.CurrencyLimited)
		{
			// Without a current machine logic there is no grab cost to show, so the brief text is
			// used even when brief is false. The brief text is given only the collect amount.
			if(MachineManager.CurrentLogic == null || brief)
				return string.Format(DESCRIPTIONS_RESOURCES_BRIEF[resource_type], PlayerResourceCurrencyLimited.Instance.CollectAmount);
			// The full text takes the current machine's grab cost as {0} and the bonus as {1},
			// both built by build_string, for example "25 Coins" and "100 Coins".
			return string.Format(DESCRIPTIONS_RESOURCES[resource_type], 
                build_string(MachineManager.CurrentMachine.GrabAttemptCost),
                build_string(PlayerResourceType.CurrencyLimited, PlayerResourceCurrencyLimited.Instance.CollectAmount));
		}

		// With 3 spins the full text reads "You have 3 Free Spins!" and the brief text "3 Free
		// Spins!". With 1 spin the word becomes singular.
		if(resource_type == PlayerResourceType.PrizeWheelSpin)
		{
			// Reads the live spin count, so the text reflects the time of the call.
			int spins = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.PrizeWheelSpin);
			return string.Format(brief ? DESCRIPTIONS_RESOURCES_BRIEF[resource_type] : DESCRIPTIONS_RESOURCES[resource_type], spins.ToString("N0"), build_plurality(resource_type, spins));
		}

		// XP text shows progress toward the next level unless the player is capped.
		if(resource_type == PlayerResourceType.XP)
		{
			// At the level cap there is no next level to measure against, so a fixed message
			// replaces the progress text.
			if(Player.Instance.IsAtLevelCap)
				return DESCRIPTION_LEVEL_CAP;

			// Despite its name, this holds the player's current XP amount, which build_xp_progress
			// measures against the next level's requirement.
			int required_xp = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.XP);
			return string.Format(brief ? DESCRIPTIONS_RESOURCES_BRIEF[resource_type] : DESCRIPTIONS_RESOURCES[resource_type], build_xp_progress(required_xp, false));
		}

		// Plain text for types without placeholders, such as CurrencyPrimary. brief is not
		// consulted for them.
		return DESCRIPTIONS_RESOURCES[resource_type];
	}

    /// <summary>
    /// Builds the mission line for an objective by testing its runtime type in order. The first
    /// branch that matches wins, so a type that would pass more than one test gets the earlier
    /// text. acquisition is the required count, or 0 for objectives without one. An unmatched
    /// objective, or a loot objective whose loot is not found, ends at the ERROR_TODO return.
    /// </summary>
    public static string build_description(ObjectiveBase objective)
    {
        // Only acquisition-based objectives have a required count. For the others the value 0
        // makes the count-driven branches fall into their singular wording.
        int acquisition = (objective is ObjectiveAcquisitionBase) ? ((ObjectiveAcquisitionBase)objective).RequiredAcquisition : 0;
        // For example, an objective to collect 500 Tickets reads "Collect 500 Tickets".
        if (objective is ObjectiveResource)
        {
            return string.Format("Collect {0}", build_string(((ObjectiveResource)objective).ResourceType, acquisition));
        }
        else if (objective is ObjectiveLoot)
        {
            // If the loot ID resolves to nothing, no branch returns here and control drops to the
            // ERROR_TODO line at the end.
            LootBase loot = GameHelperPC2.get_loot(((ObjectiveLoot)objective).LootID);
            if (loot != null)
            {
                // The plural is made by appending "s" to the loot name, so 3 of a "Robot" loot
                // reads "Collect 3 Robots".
                if (acquisition > 1)
                    return string.Format("Collect {0} {1}s", acquisition, loot.DisplayName);
                return string.Format("Collect {0}", loot.DisplayName);
            }
        }
        else if (objective is ObjectiveAnyPrize)
        {
            if (acquisition > 1)
                return string.Format("Collect {0} Prizes", acquisition);
            return "Collect a Prize";
        }
        else if (objective is ObjectiveAnyLoot)
        {
            if (acquisition > 1)
                return string.Format("Collect Any {0} Items", acquisition);
            return "Collect Any Item";
        }
		else if(objective is ObjectiveLootTag)
		{
			ObjectiveLootTag loot_tag_objective = objective as ObjectiveLootTag;
			// The tag's plural is picked from RequiredAcquisition, the same value as acquisition
			// here, so 4 Bunny tags give "Bunnies".
			string tag_name = build_string(loot_tag_objective.LootTag, loot_tag_objective.RequiredAcquisition);
			// Exactly one reads "Collect Any Bunny". Any other count reads "Collect 4 Bunnies".
			if(acquisition == 1)
				return string.Format("Collect Any {0}", tag_name);
			return string.Format("Collect {0} {1}", acquisition, tag_name);
		}
        else if (objective is ObjectiveAnyCapsule)
        {
            if (acquisition > 1)
                return string.Format("Collect {0} Capsules", acquisition);
            return "Collect a Capsule";
        }
        else if (objective is ObjectiveAnyCapsuleResource)
        {
            if (acquisition > 1)
                return string.Format("Collect {0} Treasure Capsules", acquisition);
            return "Collect a Treasure Capsule";
        }
        else if (objective is ObjectiveAnyCapsuleBoost)
        {
            if (acquisition > 1)
                return string.Format("Collect {0} Boost Capsules", acquisition);
            return "Collect a Boost Capsule";
        }
        else if (objective is ObjectiveAnyLootFromPrizeLine)
        {
            // The prize line is looked up by machine type and line type, and its singular or
            // plural display name is used.
            PrizeLine prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(((ObjectiveAnyLootFromPrizeLine)objective).MachineType, ((ObjectiveAnyLootFromPrizeLine)objective).PrizeLineType);
            if (acquisition == 1)
                return string.Format("Collect Any {0}", prize_line.DisplayNameSingular);
            return string.Format("Collect {0} {1}", acquisition, prize_line.DisplayName);
        }
        else if (objective is ObjectiveAnyLootWithAnyBoost)
        {
            if (acquisition > 1)
                return string.Format("Collect {0} Items While Boosted", acquisition);
            return "Collect an Item While Boosted";
        }
        else if (objective is ObjectiveBoostLimit)
        {
            // This branch has no singular case, so the count is always written as a number.
            return string.Format("Have {0} Boosts Active at Once", acquisition);
        }
        else if (objective is ObjectivePlayerLevel)
        {
            return "Level Up!";
        }
        else if (objective is ObjectiveMachineUnlock)
        {
            // Uses the machine's display name, fetched from the machine manager by type.
            return string.Format("Unlock the {0} Machine", MonoBehaviourSingleton<MachineManager>.Instance.get_machine(((ObjectiveMachineUnlock)objective).MachineType).DisplayName);
        }
        else if (objective is ObjectiveMachineComplete)
        {
            return string.Format("Complete the {0} Machine", MonoBehaviourSingleton<MachineManager>.Instance.get_machine(((ObjectiveMachineComplete)objective).MachineType).DisplayName);
        }
        else if (objective is ObjectivePrizeLineBonusLevel)
        {
            PrizeLine prize_line = MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(((ObjectivePrizeLineBonusLevel)objective).MachineType, ((ObjectivePrizeLineBonusLevel)objective).PrizeLineType);
            return string.Format("Get the Next {0} Trophy", prize_line.DisplayName);
        }
        else if (objective is ObjectiveAnyPrizeLineBonusLevel)
        {
            return "Get a New Prize Line Trophy";
        }
        else if (objective is ObjectivePrizeWheelSpin)
        {
            if (acquisition > 1)
                return string.Format("Spin the Prize Wheel {0} Times", acquisition);
            return "Spin the Prize Wheel";
        }
        else if (objective is ObjectiveSellAnyPrize)
        {
            // For example, 1 reads "Exchange 1 Prize for Tickets" and 3 reads "Exchange 3 Prizes
            // for Tickets".
            return string.Format("Exchange {0} {1} for Tickets", acquisition, acquisition > 1 ? "Prizes" : "Prize");
        }
        else if (objective is ObjectiveAnyClaw)
        {
            // The noun is joined into the format string before formatting, and TITLE_CLAWS
            // supplies the plural "Claws".
            return string.Format("Collect {0} " + (acquisition > 1 ? TITLE_CLAWS : "Claw"), acquisition);
        }
        else if (objective is ObjectiveClawProc)
        {
            return string.Format("Activate {0} Claw " + (acquisition > 1 ? "Powers" : "Power"), acquisition);
        }

        // Uses the objective's ToString(), which by default is its type name.
        return string.Format(ERROR_TODO, objective.ToString());
    }

    /// <summary>
    /// Builds a short label for a reward, checking its type in order. A RewardLoot whose loot is
    /// missing does not return in its branch and goes on to the later checks, ending at ERROR_TODO.
    /// </summary>
    public static string build_description(RewardBase reward)
    {
        if (reward is RewardResource)
            return build_string(((RewardResource)reward).ResourceType, ((RewardResource)reward).Amount);

        if (reward is RewardLevelUnlockCapsule)
            return string.Format("{0}s Unlocked", ((RewardLevelUnlockCapsule)reward).CapsuleType.ToString());

        if (reward is RewardLevelUnlockMachine)
            return string.Format("{0} Machine Unlocked", ((RewardLevelUnlockMachine)reward).Machine.DisplayName);

        if (reward is RewardLevelUnlockMissionSlot)
        {
            // Reads the second mission slot. If it is already unlocked, this reward is described
            // as opening another slot. Otherwise it is described as opening missions.
            if (MonoBehaviourSingleton<MissionManager>.Instance.Slots[1].IsUnlocked)
                return "Mission Slot Unlocked";
            return "Missions Unlocked";
        }

        if (reward is RewardLoot)
        {
            LootBase loot = GameHelperPC2.get_loot(((RewardLoot)reward).LootID);
            if (loot != null)
                return loot.DisplayName;
        }

        if (reward is RewardAnyPrize)
            return "Random Prize";

        // Evaluated at the player's current level through the overload below.
        if (reward is RewardLevelResource)
            return build_description(reward as RewardLevelResource, Player.Instance.Level);

        return string.Format(ERROR_TODO, reward.ToString());
    }

    /// <summary>
    /// Gets the amount this reward gives at the given level. sign 1 adds a "+" to positive amounts,
    /// for example "+200 Tickets".
    /// </summary>
    public static string build_description(RewardLevelResource reward, int level)
    {
        return build_string(reward.ResourceType, reward.get_reward(level), 1);
    }

    /// <summary>
    /// Wraps build_description in "You won ...". The singular format is used only for a
    /// RewardResource with Amount 1, so one spin gives "You won a Free Spin!". Every other reward
    /// type uses the plural format.
    /// </summary>
    public static string build_you_won(RewardBase reward)
    {
        string format = reward is RewardResource && ((RewardResource)reward).Amount == 1 ? DESCRIPTION_YOU_WON : DESCRIPTION_YOU_WON_PLURAL;
        return string.Format(format, build_description(reward));
    }

    /// <summary>
    /// Builds the progress text for an objective. A positive aquisition_override replaces the
    /// objective's current count, for example to preview a value before it is applied.
    /// Machine-unlock and prize-line-trophy objectives have their own measures. Other acquisition
    /// objectives show "Complete", "N XP to go!" or "current / required". Objectives without a
    /// count show only Complete or Incomplete.
    /// </summary>
    public static string build_progress(ObjectiveBase objective, int aquisition_override = 0)
    {
        // do machine desired xp instead of level up
        ObjectiveMachineUnlock machine_unlock = objective as ObjectiveMachineUnlock;
        // Progress toward a machine is the XP still needed to reach the machine's unlock level.
        if (machine_unlock != null)
        {
            Machine machine = MonoBehaviourSingleton<MachineManager>.Instance.get_machine(machine_unlock.MachineType);
            // Clamped at 0, so a player already past the unlock level sees "0 XP to go!" rather
            // than a negative number.
            int remaining_xp = Mathf.Max(0, Player.Instance.get_total_xp_requirement(machine.UnlockLevel) - MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.XP));
            return string.Format("{0} {1} to go!", remaining_xp, StringDefinitions.RESOURCE_XP);
        }

        // do number of trophies instead of something silly
        ObjectivePrizeLineBonusLevel prize_line_bonus_objective = objective as ObjectivePrizeLineBonusLevel;
        if (prize_line_bonus_objective != null)
        {
            // Compares exactly with 1f, so only a progress value of exactly 1 counts as complete
            // here.
            if (objective.Progress == 1f)
                return DESCRIPTION_COMPLETE;
            int collected = 0;
            int tiers = 0;
            // The counts come from the prize line through out parameters. For example, 5 collected
            // of 6 tiers gives "5 / 6".
            MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line(prize_line_bonus_objective.MachineType, prize_line_bonus_objective.PrizeLineType).get_prize_counts(out collected, out tiers);
            return string.Format("{0} / {1}", collected, tiers);
        }

        ObjectiveAcquisitionBase acquisition_objective = objective as ObjectiveAcquisitionBase;
        // Objectives without a count show only Complete or Incomplete, based on their Progress
        // value.
        if (acquisition_objective == null)
            return objective.Progress == 1f ? DESCRIPTION_COMPLETE : DESCRIPTION_INCOMPLETE;

        // An override of 0 or less is ignored, so the objective's own current count is used.
        int acquisition = aquisition_override > 0 ? aquisition_override : acquisition_objective.CurrentAcquisition;
        // Complete is shown only when the count equals the requirement exactly. A count above the
        // requirement falls through to the other formats.
        if (acquisition == acquisition_objective.RequiredAcquisition)
            return DESCRIPTION_COMPLETE;

        ObjectiveResource objective_resource = objective as ObjectiveResource;
        // Level-up and XP objectives show how much is left instead of a fraction. For example, a
        // requirement of 1000 with 750 collected gives "250 XP to go!".
        if (objective is ObjectivePlayerLevel || (objective_resource != null && objective_resource.ResourceType == PlayerResourceType.XP))
            return string.Format("{0} {1} to go!", acquisition_objective.RequiredAcquisition - acquisition, RESOURCE_XP);

        // For example, 3 of 10 gives "3 / 10".
        return string.Format("{0} / {1}", acquisition, acquisition_objective.RequiredAcquisition);
    }

    /// <summary>
    /// Shows current XP against the total XP needed for the level after the one current_xp reaches.
    /// The level is found from the floored XP. With abbreviate set and more than 10,000 XP, both
    /// numbers are shown in thousands with one decimal.
    /// </summary>
    public static string build_xp_progress(float current_xp, bool abbreviate)
    {
        // Flooring first means 1999.9 XP is treated as 1999 when finding the level. The next
        // level's total requirement is then the target.
        int next_level = Player.Instance.get_level_from_total_xp(Mathf.FloorToInt(current_xp)) + 1;
        float required_xp = Player.Instance.get_total_xp_requirement(next_level);
        // The check is strictly greater, so exactly 10,000 is still written in full, as "10,000 /
        // ...".
        if (abbreviate && current_xp > 10000)
        {
            current_xp = current_xp / 1000;
            required_xp = required_xp / 1000;
            // "#,##0.#" rounds to one decimal and drops a trailing zero. For example, 12,345 and
            // 15,000 become "12.3K / 15K".
            return current_xp.ToString("#,##0.#") + "K / " + required_xp.ToString("#,##0.#") + "K";
        }

        // Without abbreviation both values are rounded to whole numbers with group separators, for
        // example "750 / 1,000".
        return current_xp.ToString("N0") + " / " + required_xp.ToString("N0");
    }

    /// <summary>
    /// Turns a fraction into a two-line label. 0.25 gives "25%\nFREE!", 0.05 gives "05%" because of
    /// the two-digit padding, and 0.999 floors to "99%".
    /// </summary>
    public static string build_percent_free(float percent)
    {
        return Mathf.FloorToInt(percent * 100.0f).ToString("00") + "%\nFREE!";
    }

    /// <summary>
    /// Clamps negative seconds to zero, then returns an empty string for spans over seven days.
    /// Otherwise it delegates to the TimeSpan overload.
    /// </summary>
    public static string build_timer(float seconds)
    {
        // A negative remaining time would otherwise produce a negative span. Clamping makes it
        // show as "0:00".
        TimeSpan span = TimeSpan.FromSeconds(Mathf.Max(0, seconds));

        // Spans longer than a week are shown as nothing at all.
        if (span.TotalDays > 7)
            return String.Empty;

        return build_timer(span);
    }
    
    /// <summary>
    /// Over one hour, the text is H:MM:SS with days folded into hours, so 90,061 seconds (1 day, 1
    /// hour, 1 minute, 1 second) gives "25:01:01". Otherwise it is M:SS, so 125 seconds gives
    /// "2:05".
    /// </summary>
    public static string build_timer(TimeSpan span)
    {
        // Days are multiplied into the hour count so spans over 24 hours do not wrap back to small
        // hours.
        if (span.TotalHours > 1)
            return string.Format("{0:D1}:{1:D2}:{2:D2}", span.Days * 24 + span.Hours, span.Minutes, span.Seconds);

        return string.Format("{0:D1}:{1:D2}", span.Minutes, span.Seconds);
    }

    /// <summary>
    /// Puts each character on its own line for vertical layout, so "ABC" becomes "A\nB\nC". Null or
    /// empty input returns an empty string, which also keeps characters[0] from failing.
    /// </summary>
    public static string build_vertical(string source)
    {
        if(string.IsNullOrEmpty(source))
            return string.Empty;

        char[] characters = source.ToCharArray();
        // The first character is added without a newline, so the result never starts or ends with
        // a line break.
        string result = string.Empty + characters[0];
        for (int i = 1; i < characters.Length; ++i)
        {
            if (i < characters.Length)
                result += "\n";
            result += characters[i];
        }

        return result;
    }

    /// <summary>
    /// Joins the app version, shown with one decimal, and the revision, shown as a whole number.
    /// For example, version 1.2 and revision 7 give "Version: 1.2.7".
    /// </summary>
    public static string build_version_number()
    {
        return "Version: " + AppInfo.Instance.Version.ToString("0.0") + "." + AppInfo.Instance.Revision.ToString("0");
    }
}
