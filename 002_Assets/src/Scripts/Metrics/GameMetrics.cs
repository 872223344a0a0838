/*
 * Turns game events into analytics records. on_setup subscribes dozens of listeners to static
 * events across the game. Each listener builds a MetricEventData from category strings and a
 * key/value dictionary and passes it to track_event. Until an advertiser ID arrives and Metrics is
 * initialized, track_event parks events in a static queue; once the global managers are loaded,
 * the queue is drained in order. Before each send, coin and gem balances are pushed as global
 * event data when they have changed. Several fields carry state between listeners: the idle-grab
 * timer, the failed-grab streak, the wheel spin count and the screen show times.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Linq;

/// <summary>
///  Facilitates all in game metrics-collecting and data-storing calls.
/// </summary>
public class GameMetrics : MonoBehaviourSingleton<GameMetrics>
{
	/// <summary>
	/// Holds an event and its level while it waits in s_event_queue for metrics initialization;
	/// track_event creates these and process_event_queue consumes them.
	/// </summary>
	private class MetricsData
	{
		public MetricEventData EventData;
		public MetricsLevel MetricsLevel;

		public MetricsData( MetricEventData event_data, MetricsLevel metrics_level )
		{
			EventData = event_data;
			MetricsLevel = metrics_level;
		}
	}
	#region Event Names

	// Subtype 1 Names.
	private const string SUBTYPE_1_UI         = "UI";
	private const string SUBTYPE_1_GRABBING   = "Grabbing";
	private const string SUBTYPE_1_PROGRESSION = "Progression";
	private const string SUBTYPE_1_INVENTORY   = "Inventory";
	private const string SUBTYPE_1_SHOP        = "Shop";
	private const string SUBTYPE_1_FEEDBACK    = "Feedback";
	private const string SUBTYPE_1_SOCIAL      = "Social";
	private const string SUBTYPE_1_ITEMS       = "Items";
	private const string SUBTYPE_1_RESOURCES   = "Resources";
	private const string SUBTYPE_1_FREE_OFFERS = "FreeOffers";
	private const string SUBTYPE_1_FUNNELS     = "Funnels";

	// Subtype 2 Names.
	private const string SUBTYPE_2_MYSTERY_BOX    = "MysteryBox";
	private const string SUBTYPE_2_SALE_IMPRESSIONS = "SaleImpressions";
	private const string SUBTYPE_2_MISSIONS         = "Missions";
	private const string SUBTYPE_2_COINS            = "Coins";
	private const string SUBTYPE_2_TOASTS           = "Toasts";
	private const string SUBTYPE_2_NAVIGATION       = "Navigation";
	private const string SUBTYPE_2_HUD              = "HUD";
	private const string SUBTYPE_2_FTUE             = "FTUE";
	private const string SUBTYPE_2_FACEBOOK         = "Facebook";

	// Data key words for custom events.
	private const string ID_DATA_KEY       = "ID";
	private const string TIME_DATA_KEY     = "Time";
	private const string TYPE_DATA_KEY     = "Type";
	private const string SOURCE_DATA_KEY   = "Source";
	private const string COIN_BALANCE_KEY = "CoinBalance";
	private const string GEM_BALANCE_KEY   = "GemBalance";
	private const string GEMS_DATA_KEY     = "Gems";
	private const string COINS_DATA_KEY    = "Coins";
	private const string SPINS_DATA_KEY    = "Spins";
	private const string BOOSTS_DATA_KEY       = "Boost";
	private const string NAME_DATA_KEY         = "Name";
	private const string MACHINE_DATA_KEY      = "Machine";
	private const string REWARD_DATA_KEY       = "Reward";
	private const string LEVEL_DATA_KEY        = "Level";
	private const string TICKETS_DATA_KEY      = "Tickets";
	private const string PACKAGE_DATA_KEY      = "Package";
	private const string SALE_DATA_KEY         = "Sale";
	private const string GRABS_DATA_KEY        = "Grabs";
	private const string CAMPAIGN_KEY          = "Campaign";

	// Event name keywords for custom events.
	private const string CURRENCY_PRIMARY_DATA_KEY = "Tickets";
	private const string CURRENCY_LIMITED_DATA_KEY = "Coins";
	private const string CURRENCY_PREMIUM_DATA_KEY = "Gems";

	#endregion

	#region Engagement Level

	/// <summary>
	/// Machine levels at which on_level_increased_listener sends an extra AppsFlyer event. The
	/// value itself becomes part of that event's name, so 3 yields "Level3Reached".
	/// </summary>
	private const int ENGAGEMENT_LEVEL_ONE_IDENTIFIER = 3;
	private const int ENGAGEMENT_LEVEL_TWO_IDENTIFIER = 8;

	#endregion

	/// <summary>
	///  Current amount of seconds that the player hasn't grabbed.
	/// </summary>
	private float m_idle_grab_counter;
	/// <summary>
	///  Count the number of consecutive times that the player has failed to win a prize.
	/// </summary>
	private int m_consecutive_fails;

	/// <summary>
	///  Total count of the player's prize wheel spins. NOT List of spin events.
	/// </summary>
	private int m_prize_wheel_spins;

	/// <summary>
	///  Store objects that are collected by the claw.
	/// </summary>
	List<WorldObject> m_grabbed_objects = new List<WorldObject>();

	/// <summary>
	/// Names used for resource types in events. A type with no entry here makes the resource-change
	/// and notification listeners drop the event, makes the wheel listener drop non-premium
	/// rewards, and makes get_reward_metrics_name return null. The primary currency is reported as
	/// "Tickets" and the limited one as "Coins".
	/// </summary>
	private static readonly Dictionary<PlayerResourceType, string> RESOURCE_NAME = new Dictionary<PlayerResourceType, string>
	{
		{PlayerResourceType.CurrencyLimited,  CURRENCY_LIMITED_DATA_KEY},
		{PlayerResourceType.CurrencyPrimary,  CURRENCY_PRIMARY_DATA_KEY},
		{PlayerResourceType.CurrencyPremium,  CURRENCY_PREMIUM_DATA_KEY},
		{PlayerResourceType.XP,               "Exp"},
		{PlayerResourceType.PrizeWheelSpin,   SPINS_DATA_KEY},
	};

	/// <summary>
	/// Spawn sources reported by on_object_spawned_listener; a spawn whose source is absent here is
	/// not reported at all.
	/// </summary>
	private static readonly Dictionary<SpawnSource, string> SPAWN_SOURCE = new Dictionary<SpawnSource, string>
	{
		{SpawnSource.Normal,          "Normal"},
		{SpawnSource.ClawBonus,       "ClawProc"},
		{SpawnSource.PrizeLineProc,   "PrizeLineProc"},
		{SpawnSource.MissionAction,   "MissionAction"},
		{SpawnSource.MissionAssistance, "MissionAssistance"},
		{SpawnSource.Tutorial,          "Tutorial"},
	};

	/// <summary>
	/// Acquisition names for Collect events. ClawGrab and ClawGrabInstant share "ClawCollection",
	/// so the two look the same in the data. PrizeWheel has an entry, but on_loot_acquired_listener
	/// returns before the lookup for it.
	/// </summary>
	private static readonly Dictionary<AcquisitionType, string> ACQUISITION_TYPE = new Dictionary<AcquisitionType, string>
	{
		{AcquisitionType.ClawGrab,                "ClawCollection"},
		{AcquisitionType.PrizeWheel,              "PrizeWheel"},
		{AcquisitionType.MissionReward,           "MissionReward"},
		{AcquisitionType.PowerRandomAcquisition, "RaptureCollection"},
		{AcquisitionType.PowerTornado,            "TornadoCollection"},
		{AcquisitionType.PowerExplosion,          "ExplosionCollection"},
		{AcquisitionType.PowerLightning,          "LightningCollection"},
		{AcquisitionType.BoostMagnetClaw,         "MagnetCollection"},
		{AcquisitionType.MysteryReward,           "MysteryReward"},
		{AcquisitionType.ClawGrabInstant,         "ClawCollection"},
	};
	#region Item Names

	/// <summary>
	/// Boost names shared by the activation, offer and purchase listeners; each of them returns
	/// without an event when the boost type is absent.
	/// </summary>
	private static readonly Dictionary<BoostType, string> BOOST_NAME = new Dictionary<BoostType, string>
	{
		{ BoostType.ResourceMultiplier,           "ResourceDoubler"  },
		{ BoostType.MagnetClaw,                   "MagnetClaw"       },
		{ BoostType.FastRope,                     "FastClaw"         },
	};

	/// <summary>
	/// Names for ClawProc events raised by on_claw_proc_listener; bonus types that are not listed
	/// produce no event.
	/// </summary>
	private static readonly Dictionary<ClawBonusType, string> CLAW_BONUS_NAME = new Dictionary<ClawBonusType, string>
	{
		{ ClawBonusType.PlayerResourceRandom,     "ProcRandomResources"     },
		{ ClawBonusType.BoostResourceMultiplier,  "ProcDoublerBoost"        },
		{ ClawBonusType.BoostMagnetClaw,          "ProcMagnetBoost"         },
		{ ClawBonusType.BoostFastRope,            "ProcFastBoost"           },
		{ ClawBonusType.Random,                   "ProcRandomPower"         },
		{ ClawBonusType.PowerTornado,             "ProcTornado"             },
		{ ClawBonusType.PowerSpawnUncommonLoot,   "ProcRareSpawn"           },
		{ ClawBonusType.PowerExplosion,           "ProcExplosion"           },
		{ ClawBonusType.PowerAcquisitionRandom,   "ProcMultipleCollection"  },
		{ ClawBonusType.PowerLightning,           "ProcLightning"           },
	};

	/// <summary>
	/// Source names for Earned/Spent resource events. A change whose source is not listed is not
	/// reported, even when its resource type is in RESOURCE_NAME.
	/// </summary>
	private static readonly Dictionary<PlayerResourceSource, string> PLAYER_RESOURCE_CHANGE_SOURCE = new Dictionary<PlayerResourceSource, string>
	{
		{ PlayerResourceSource.Bin,                         "ItemCollection"           },
		{ PlayerResourceSource.IAP,                         "IAP"                      },
		{ PlayerResourceSource.PrizeWheel,                  "PrizeWheel"               },
		{ PlayerResourceSource.ClawBonus,                   "ClawProc"                 },
		{ PlayerResourceSource.SellClaw,                    "SellClaw"                 },
		{ PlayerResourceSource.SellPrize,                   "SellPrize"                },
		{ PlayerResourceSource.ShopCurrencyPremium,         "GemTransaction"           },
		{ PlayerResourceSource.ShopCurrencyPrimary,         "TicketShopTransaction"    },
		{ PlayerResourceSource.Grab,                        "GrabPress"                },
		{ PlayerResourceSource.GrabRefund,                  "GrabRefund"               },
		{ PlayerResourceSource.ClawAttributeUpgrade,        "ClawUpgrade"              },
		{ PlayerResourceSource.LevelUpReward,               "LevelUpReward"            },
		{ PlayerResourceSource.Tutorial,                    "Tutorial"                 },
		{ PlayerResourceSource.PlayerActivatedRegen,        "ManualCoinCollection" },
		{ PlayerResourceSource.Facebook,                    SUBTYPE_2_FACEBOOK         },
		{ PlayerResourceSource.Mission,                     "MissionReward"            },
		{ PlayerResourceSource.MissionSkip,                 "MissionSkip"              },
		{ PlayerResourceSource.Login,                       "LoginReward"              },
		{ PlayerResourceSource.Notifications,               "Notifications"            },
		{ PlayerResourceSource.AdVideo,                     "VideoAd"                  },
		{ PlayerResourceSource.AdOfferWall,                 "OfferWall"                },
		{ PlayerResourceSource.MysteryReward,               "MysteryRewardVideo"       },
	};

	/// <summary>
	/// Funnel step names keyed on the exact runtime type of a dismissed tutorial. The lookup uses
	/// GetType(), so a subclass of a listed type has no entry and is not reported.
	/// </summary>
	private static readonly Dictionary<System.Type, string> TUTORIAL_METRICS = new Dictionary<System.Type, string>
	{
		{ typeof(TutorialScreenMachine00),       "EnterMachine"                   },
		{ typeof(TutorialHUDBottomGrab00),       "1stGrab"                        },
		{ typeof(TutorialToastPrizeLine00),      "1stPrize"                       },
		{ typeof(TutorialJoystick00),            "MoveJoystick"                   },
		{ typeof(TutorialJoystick01),            "MoveToPrize"                    },
		{ typeof(TutorialHUDBottomGrab01),       "2ndGrab"                        },
		{ typeof(TutorialToastPrizeLine01),      "2ndPrize"                       },
		{ typeof(TutorialFreePrizeWheelSpin00),  "FreeSpin"                       },
		{ typeof(TutorialScreenPrizeWheel00),    "PrizeWheelScreen"               },
		{ typeof(TutorialScreenPrizeWheel01),    "1stSpin"                        },
		{ typeof(TutorialCapsuleUnlock01),       "UnlockBoost"                    },
		{ typeof(TutorialToastPrizeLine02),      "1stPrizeLine"                   },
		{ typeof(TutorialScreenPrizeLines00),    "PrizeScreen1"                   },
		{ typeof(TutorialScreenPrizeLines01),    "PrizeScreen2"                   },
		{ typeof(TutorialBoosts00),              "ShopBoosts1"                    },
		{ typeof(TutorialBoosts01),              "ShopBoosts2"                    },
		{ typeof(TutorialBoosts02),              "ShopBoosts3"                    },
		{ typeof(TutorialBoosts03),              "ShopBoosts4"                    },
		{ typeof(TutorialBoosts04),              "ShopBoosts5"                    },
	};
	#endregion

	/// <summary>
	/// Time.time at which each screen was last shown, keyed by the full type name. The shop entry
	/// is also written by the HUD shop and currency buttons, and the dismiss listener reads
	/// whichever value was written last.
	/// </summary>
	private Dictionary<string, float> m_screen_show_time = new Dictionary<string, float>();
	/// <summary>
	/// Last balances sent as global event data. They start null, so the first comparison with any
	/// int is unequal and the first refresh always sends both balances.
	/// </summary>
	private int? m_coin_balance;
	private int? m_gem_balance;
	/// <summary>
	/// Static, so events raised before initialization are kept; process_event_queue drains them
	/// first-in first-out.
	/// </summary>
	private static Queue<MetricsData> s_event_queue = new Queue<MetricsData>();
	/// <summary>
	/// Set only in on_advertiser_id_obtained_listener; it decides whether track_event sends an
	/// event or queues it.
	/// </summary>
	private static bool s_metrics_initialized = false;

	/// <summary>
	/// Subscribes every listener. It must run once: C# events accept duplicate handlers, so a
	/// second call would report each event twice.
	/// </summary>
	public void on_setup()
	{
		// Metrics.
		// Device utilities may throw on platforms that don't support them.
		try
		{
			// When this subscription throws, the listener is not attached, so
			// s_metrics_initialized stays false and track_event keeps queuing.
			DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
		}
		catch( System.Exception )
		{
			  
		}

		// Level load and level increase both set the MachineLevel global field, so every later
		// event carries the current machine level.
		Player.on_level_loaded_event          += on_level_loaded_event_listener;
		Player.on_level_increased_event       += on_level_increased_listener;
		Main.on_machine_setup_complete_event  += on_machine_setup_listener;
		Statistics.on_grab_attempts_changed_event += on_grab_attempts_changed_listener;
		// Show and dismiss must both be wired, because the dismiss listener reads the show time
		// recorded by the show listener.
		ScreenBase.on_screen_show_event   += on_screen_show_listener;
		ScreenBase.on_screen_dismiss_event   += on_screen_dismiss_listener;
		HUDBottom.on_button_shop_clicked_event               += on_button_shop_clicked_listener;
		HUDBottom.on_button_free_currency_limited_clicked_event += on_button_free_currency_limited_clicked_listener;
		HUDBottom.on_button_free_currency_premium_clicked_event += on_button_free_currency_premium_clicked_listener;
		HUDTop.on_add_currency_limited_click_event += on_add_currency_limited_click_listener;
		HUDTop.on_add_currency_premium_click_event += on_add_currency_premium_click_listener;
		PopupWatchVideos.on_button_watch_video_clicked_event += on_button_watch_video_clicked_event_listener;
		LootBase.on_loot_acquired_event              += on_loot_acquired_listener;
		ScreenPrizeWheel.on_prize_wheel_spin_event          += on_prize_wheel_spin_listener;
		PlayerResource.on_resource_changed_event            += on_resource_changed_listener;
		WorldObjectFactory.on_object_spawned_event           += on_object_spawned_listener;
		ClawLogic.on_claw_state_change_event                 += on_claw_state_change_listener;
		ClawBonusBase.on_claw_proc_event                     += on_claw_proc_listener;
		PrizeLine.on_prize_line_complete_event               += on_prize_line_complete_listener;
		PrizeLineManager.on_all_current_prize_lines_complete_event += on_all_current_prize_lines_complete_listener;
		RewardLevelUnlockMachine.on_machine_unlocked_event   += on_machine_unlocked_listener;
		Boost.on_boost_activated_event            += on_boost_activated_listener;
		ToastPrizeLine.on_prize_line_toaster_activated_event += on_prize_line_toaster_activated_listener;
		ToastCrossPromo.on_cross_promo_toast_shown_event     += on_cross_promo_toast_shown_listener;
		BoostManager.on_boost_offer_available_event          += on_boost_offer_available_listener;
		BoostOffer.on_boost_offer_accepted_event             += on_boost_offer_accepted_listener;
		BoostOffer.on_boost_offer_viewed_event               += on_boost_offer_viewed_listener;
		PopupBase.on_popup_show_event                        += on_popup_show_listener;
		PopupStarterPack.on_popup_starter_pack_shown_from_pending_event += on_popup_starter_pack_shown_from_pending_listener;
		LootPrize.on_prizes_sold_event         += on_prizes_sold_listener;
		ClawInventory.on_claw_sold_event       += on_claw_sold_listener;
		ClawInventory.on_claw_equiped_event    += on_claw_equiped_listener;
		ClawSaveData.on_claw_upgraded_event    += on_claw_upgraded_listener;
		ClawBonusPlayerResourceRandom.on_claw_resource_proc_event    += on_claw_resource_proc_listener;
		ProductStandardBoost.on_boost_purchased_event += on_boost_purchased_listener;
		ProductBase.on_purchased_event         += on_product_purchased_listener;
		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
		Mission.on_mission_complete_event      += on_mission_complete_listener;
		PopupSettings.on_feedback_click_event  += on_feedback_click_listener;
		PopupRateUs.on_rate_us_clicked_event   += on_rate_us_clicked_listener;
		GameNotificationManager.on_game_notification_processed_event += on_game_notification_processed_listener;
		// Ad rewards, dismissals and failures are filtered by provider name inside their
		// listeners, so only some of them produce events.
		AdSystem.OnRewardGrantedEvent          += on_incentivized_award_points_listener;
		PopupManager.on_before_web_redirect_event    += on_before_web_redirect_listener;
		AdSystem.OnIncentivizedDismissedEvent  += on_incentivized_dismissed_listener;
		AdSystem.OnIncentivizedFailedEvent     += on_incentivized_failed_listener;
		PopupMysteryReward.on_mystery_reward_requested_event += on_mystery_reward_requested_listener;
		PopupMysteryReward.on_mystery_reward_declined_event  += on_mystery_reward_declined_listener;
		SocialManager.on_highest_app_user_friend_count_changed_event += on_highest_app_user_friend_count_changed_listener;
	}

	/// <summary>
	///  Convenience method for tracking events while making sure that metrics have been initialized.
	/// </summary>
	/// <param name="data">Event to track.</param>
	public static void track_event( MetricEventData data, MetricsLevel level = MetricsLevel.Info3 )
	{
		// After initialization each event is sent immediately. Before it, the event and its level
		// are queued unchanged.
		if( s_metrics_initialized )
		{
			// Balances are refreshed at send time, so queued events replayed later are stamped
			// with the balances at replay time, not at the time they were raised.
			GameMetrics.Instance.refresh_global_game_data();

			Metrics.track_event( data, level );
		}
		else
		{
			// The queue keeps the order in which events were raised and stores the level, so
			// process_event_queue resends each event with the same level.
			s_event_queue.Enqueue( new MetricsData( data, level ) );
		}
	}

	/// <summary>
	///  Just update values that live on while the app is open.
	/// </summary>
	private void refresh_global_game_data()
	{
		// Balances come from PlayerResourceManager, which is read only once the global managers
		// are loaded; before that, no global data is touched.
		if( false == Main.AreGlobalManagersLoaded )
		{
			return;
		}

		int coin_balance = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.CurrencyLimited );
		// Comparing an int with an int? lifts the comparison, and a null stored value never equals
		// a number. Later calls send only when the balance moved: 120 then 120 sends nothing,
		// while 120 then 95 sends "95".
		if( coin_balance != m_coin_balance )
		{
			Metrics.add_global_event_data( COIN_BALANCE_KEY, coin_balance.ToString() );
			m_coin_balance = coin_balance;
		}
		int gem_balance = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.CurrencyPremium );
		if( gem_balance != m_gem_balance )
		{
			Metrics.add_global_event_data( GEM_BALANCE_KEY, gem_balance.ToString() );
			m_gem_balance = gem_balance;
		}
	}

	/// <summary>
	///  build a save key that includes the specified resource type.
	/// </summary>
	/// <returns>The save key with the resource type.</returns>
	/// <param name="type">Resource type.</param>
	private string get_significant_resource_multiplier_boost_event_save_key( PlayerResourceType type )
	{
		// Appends the numeric resource type to the boost key; for a resource type whose value is
		// 3, the suffix is "::PlayerResourceType3".
		return get_significant_boost_event_save_key( BoostType.ResourceMultiplier ) + "::PlayerResourceType" + ((int)type).ToString();
	}

	private string get_significant_boost_event_save_key( BoostType type )
	{
		// The boost type is formatted with at least two digits, so a BoostType of value 2 gives
		// "Metrics::Boost[02]::SignificantEvents" and 12 gives "[12]".
		return "Metrics::Boost[" + ((int)type).ToString("00") + "]::SignificantEvents";
	}

	/// <summary>
	/// The two Conditional attributes combine as an OR. Calls to log are compiled in when either
	/// UNITY_EDITOR or DEBUG is defined; otherwise they are removed, together with the evaluation
	/// of their arguments.
	/// </summary>
	[System.Diagnostics.Conditional( "UNITY_EDITOR" )]
	[System.Diagnostics.Conditional( "DEBUG" )]
	private void log( MetricEventData data )
	{
		// The path is built inside out. With primary "UI", secondary "Navigation", no tertiary,
		// event "EnterShopScreen" and value 3, the result is "UI/Navigation/EnterShopScreen: 3".
		string message = data.EventName;
		if( data.HasEventValue )
		{
			message += ": " + data.ValueToString;
		}
		if( !string.IsNullOrEmpty(data.TertiaryType) )
		{
			message = data.TertiaryType + "/" + message;
		}
		if( !string.IsNullOrEmpty(data.SecondaryType) )
		{
			message = data.SecondaryType + "/" + message;
		}
		if( !string.IsNullOrEmpty(data.PrimaryType) )
		{
			message = data.PrimaryType + "/" + message;
		}
		message = "GameMetrics: New Event - " + message;

		// Extra data is appended as " {Key: Value} " blocks inside brackets, followed by the
		// global data JSON when the Metrics singleton has any.
		if( data.AdditionalData != null && data.AdditionalData.Count > 0 )
		{
			message += " [ ";
			foreach( KeyValuePair<string, string> data_pairs in data.AdditionalData )
			{
				message += " {" + data_pairs.Key + ": " + data_pairs.Value + "} ";
			}
			message += " ]";
		}
		if( !string.IsNullOrEmpty( Singleton<Metrics>.Instance.GlobalEventDataJsonString ) )
		{
			message += " | GlobalEventData: " + Singleton<Metrics>.Instance.GlobalEventDataJsonString;
		}
		// In the editor, the text is wrapped in a rich-text colour tag.
		if( UnityEngine.Application.isEditor )
		{
			message = "<color=olive>" + message + "</color>";
		}
	}

	private string get_loot_type_name( WorldObject obj )
	{
		// Forwards to the LootBase overload with the object's loot reference.
		return get_loot_type_name( obj.LootReference );
	}

	private string get_loot_type_name( LootBase loot )
	{
		// Any loot type other than the three checked below yields an empty string.
		string type = string.Empty;
		if( loot is LootPrize )
		{
			type = "Prize";
		}
		else if( loot is LootCapsule )
		{
			type = "Capsule";
		}
		else if( loot is LootPrizeWheelResource )
		{
			type = "PrizeWheelResource";
		}

		return type;
	}

	private string get_reward_metrics_name( RewardBase reward )
	{
		// Resource rewards resolve through RESOURCE_NAME and yield null if the type is not listed;
		// that null becomes the Reward value in the mystery reward events.
		if( reward is RewardResource )
		{
			RewardResource resource_reward = reward as RewardResource;
			string value;
			if( !RESOURCE_NAME.TryGetValue( resource_reward.ResourceType, out value ) )
			{
				return null;
			}
			return value;
		}
		else if( reward is RewardAnyPrize )
		{
			return "AnyPrize";
		}
		else if( reward is RewardLoot )
		{
			// Loot rewards report their loot ID, and any other reward type gives an empty string.
			return ((RewardLoot)reward).LootID;
		}

		return string.Empty;
	}

	private int get_reward_metrics_value( RewardBase reward )
	{
		// Resource rewards report their amount and every other reward counts as 1, so the mystery
		// reward events always carry a value.
		RewardResource resource = reward as RewardResource;
		if( resource != null )
		{
			return resource.Amount;
		}
		return 1;
	}

	/*
	 ** Event Listeners.
	 */

	private void on_level_loaded_event_listener( int level )
	{
		// Add machine level to all events.
		Metrics.add_global_event_data( "MachineLevel", level.ToString() );
	}

	private void on_level_increased_listener( int level )
	{
		// The global machine level is updated before LevelUp is tracked, so that event already
		// carries the new level along with the three balances.
		Metrics.add_global_event_data( "MachineLevel", level.ToString() );
		Dictionary < string, string > additionalData = new Dictionary<string, string>();
		additionalData[ GEMS_DATA_KEY ]  = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.CurrencyPremium ).ToString();
		additionalData[ COINS_DATA_KEY ] =  MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.CurrencyLimited ).ToString();
		additionalData[ TICKETS_DATA_KEY ] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.CurrencyPrimary ).ToString();
		track_event( new MetricEventData("LevelUp", SUBTYPE_1_PROGRESSION, additionalData), MetricsLevel.Info1 );

		// Only levels equal to one of the two engagement constants set a non-zero value; any other
		// level leaves 0 and skips the extra call.
		int engagement_level = 0;
		switch( level )
		{
		case ENGAGEMENT_LEVEL_ONE_IDENTIFIER:
			engagement_level = ENGAGEMENT_LEVEL_ONE_IDENTIFIER;
			break;

		case ENGAGEMENT_LEVEL_TWO_IDENTIFIER:
			engagement_level = ENGAGEMENT_LEVEL_TWO_IDENTIFIER;
			break;
		}

		if( 0 < engagement_level )
		{
			// For level 8, the name is "Level" + "8" + "Reached", which is "Level8Reached".
			AppsFlyer.track_event( LEVEL_DATA_KEY + engagement_level.ToString() + "Reached" );
		}
	}

	private void on_screen_show_listener( ScreenBase screen )
	{
		Dictionary<string, string> additionalData = new Dictionary<string, string>();

		// Set by whichever branch matches. Later independent checks can overwrite an earlier value
		// before the A/B step uses it.
		string          ab_test_advancement = null;

		if( screen is ScreenPrizeLines )
		{
			additionalData[ MACHINE_DATA_KEY ] = ( screen as ScreenPrizeLines ).MachineType.ToString();
			track_event(
				new MetricEventData( "EnterPrizeScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additionalData ),
			    MetricsLevel.Info2
			);
			ab_test_advancement = "Prizes";
		}
		else if( screen is ScreenClaws )
		{
			// The claw count is sent as the event value, not in the extra data.
			int num_claws = ClawInventory.Instance.Claws.Count;
			track_event(
				new MetricEventData( "EnterClawScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additionalData, num_claws ),
			    MetricsLevel.Info2
			);
			ab_test_advancement = "Claws";
		}
		else if( screen is ScreenMachines )
		{
			track_event(
				new MetricEventData( "EnterMachineSelectionScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION ),
			    MetricsLevel.Info2
			);
			ab_test_advancement = "Main";
		}

		// The prize wheel and shop are checked outside the else-if chain, so these checks run even
		// after one of the first three screens has matched.
		if( screen is ScreenPrizeWheel )
		{
			// Spins here holds the spins owned on entry, while ExitPrizeWheelScreen reports the
			// spins used during the visit.
			additionalData[ SPINS_DATA_KEY ] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.PrizeWheelSpin ).ToString();
			track_event(
				new MetricEventData( "EnterPrizeWheelScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additionalData ),
			    MetricsLevel.Info2
			);
			ab_test_advancement = "Wheel";
		}

		if( screen is ScreenShop )
		{
			track_event(
				new MetricEventData( "EnterShopScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additionalData ),
			    MetricsLevel.Info2
			);
			ab_test_advancement = SUBTYPE_1_SHOP;
		}

		// Recorded for every screen, even those that send no event, because
		// on_screen_dismiss_listener reads it for all of them.
		m_screen_show_time[screen.GetType().ToString()] = Time.time;

		//Advance to A/B test state.
		if( !string.IsNullOrEmpty( ab_test_advancement ) )
		{
			// Advance in A/B Test.
			ABTestManager.Instance.advance_to_state( ab_test_advancement );
		}
	}

	private void on_screen_dismiss_listener( ScreenBase screen )
	{
		string screen_name = screen.GetType().ToString();
		// The lookup throws KeyNotFoundException if this screen type was never recorded by a show
		// or button listener. The duration is truncated to whole seconds: shown at 10.2 and
		// dismissed at 14.9 gives 4.
		int duration = (int)(Time.time - m_screen_show_time[screen_name]);
		Dictionary<string, string> additional = new Dictionary<string, string>();
		bool log_return_to_machines = false;

		if( screen is ScreenPrizeLines )
		{
			additional[ MACHINE_DATA_KEY ] = ( screen as ScreenPrizeLines ).MachineType.ToString();
			additional[ TIME_DATA_KEY ]    = duration.ToString();
			track_event(
				new MetricEventData( "ExitPrizeScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional ),
			    MetricsLevel.Info2
			);
			log_return_to_machines = true;
		}
		else if( screen is ScreenClaws )
		{
			additional[ TIME_DATA_KEY ] = duration.ToString();
			track_event(
				new MetricEventData( "ExitClawScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional ),
			    MetricsLevel.Info2
			);
			log_return_to_machines = true;
		}
		else if( screen is ScreenShop )
		{
			additional[ TIME_DATA_KEY ] = duration.ToString();
			track_event(
				new MetricEventData( "ExitShopScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional ),
			    MetricsLevel.Info2
			);
			log_return_to_machines = true;
		}
		else if( screen is ScreenPrizeWheel )
		{
			// Reports the spins counted by on_prize_wheel_spin_listener during this visit, then
			// clears the counter so the next visit starts at 0.
			additional[ SPINS_DATA_KEY ] = m_prize_wheel_spins.ToString();
			track_event(
				new MetricEventData( "ExitPrizeWheelScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional ),
			    MetricsLevel.Info2
			);
			m_prize_wheel_spins = 0;
			log_return_to_machines = true;
		}
		else if( screen is ScreenMachines )
		{
			log_return_to_machines = true;
		}

		// Leaving any listed screen returns the A/B state to the current machine, named by its
		// display name with spaces removed, so "Red Machine" becomes "RedMachine". Nothing happens
		// when no machine is current.
		if( log_return_to_machines && MachineManager.CurrentMachine != null )
		{
			ABTestManager.Instance.advance_to_state( MachineManager.CurrentMachine.DisplayName.Replace( " ", null ) );
		}
	}

	private void on_machine_setup_listener( Machine machine )
	{
		int prize_lines_completed = 0;
		int prize_lines_total     = 0;
		// Fills the completed and total prize line counts through out parameters.
		MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line_status( machine.MachineType, out prize_lines_completed, out prize_lines_total );
		// Machines with no prize lines send nothing and skip the A/B advance, which also keeps the
		// division below from using a zero total.
		if( prize_lines_total <= 0 )
		{
			return;
		}
		// Percent complete, truncated to an int: 3 of 8 lines gives 37.5, reported as "37".
		int progress = (int)((float)prize_lines_completed / (float)prize_lines_total * 100f);

		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ MACHINE_DATA_KEY ] = machine.MachineType.ToString();
		additional[ "Progress"       ] = progress.ToString();
		track_event(
			new MetricEventData( "EnterMachine", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional ),
		    MetricsLevel.Info2
		);

		ABTestManager.Instance.advance_to_state( machine.DisplayName.Replace( " ", null ) );
	}

	private void on_grab_attempts_changed_listener( int delta )
	{
		// When a machine is current and the player can no longer afford its grab cost, a Depleted
		// event is sent before the grab event. It repeats on every grab change while the balance
		// stays short.
		if( null != MachineManager.CurrentMachine && 
		    false == MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount( MachineManager.CurrentMachine.GrabAttemptCost ) )
		{
			Dictionary<string, string> additional = new Dictionary<string, string>();
			additional[ MACHINE_DATA_KEY ] = MachineManager.CurrentMachineType.ToString();
			track_event(
				new MetricEventData( "Depleted", SUBTYPE_1_RESOURCES, "Coins", additional ),
			    MetricsLevel.Info3
			);
		}

		// Idle seconds are scaled to tenths and truncated, so 2.37 s of idle time gives 23.
		int idle_time = (int)(m_idle_grab_counter * 10);
		//Reset idle grab timer.
		m_idle_grab_counter = 0;

		Dictionary<string, string> grab_additional = new Dictionary<string, string>();
		grab_additional[ TIME_DATA_KEY ] = idle_time.ToString();
		track_event(
			new MetricEventData( "ActivateGrab", SUBTYPE_1_GRABBING, grab_additional ),
		    MetricsLevel.Info2
		);
	}

	private void on_button_shop_clicked_listener()
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ GEMS_DATA_KEY ] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.CurrencyPremium ).ToString();
		track_event(
			new MetricEventData( "ShopButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD, additional ),
		    MetricsLevel.Info2
		);
		// Starts the shop timer at the button press; if the shop's show event follows,
		// on_screen_show_listener overwrites it.
		m_screen_show_time[typeof(ScreenShop).ToString()] = Time.time;
	}

	private void on_button_free_currency_limited_clicked_listener()
	{
		track_event(
			new MetricEventData( "TapFreeCoinsButton", SUBTYPE_1_FREE_OFFERS ),
		    MetricsLevel.Info3
		);
	}

	private void on_button_free_currency_premium_clicked_listener()
	{
		track_event(
			new MetricEventData( "TapFreeGemsButton", SUBTYPE_1_FREE_OFFERS ),
		    MetricsLevel.Info3
		);
	}

	private void on_add_currency_limited_click_listener()
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ COINS_DATA_KEY ] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.CurrencyLimited ).ToString();
		track_event(
			new MetricEventData( "CoinPlusButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD, additional ),
		    MetricsLevel.Info2
		);
		// Times the shop from this press, the same way the shop button does.
		m_screen_show_time[typeof(ScreenShop).ToString()] = Time.time;
	}

	private void on_add_currency_premium_click_listener()
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ GEMS_DATA_KEY ] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.CurrencyPremium ).ToString();
		track_event(
			new MetricEventData( "GemPlusButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD, additional ),
		    MetricsLevel.Info2
		);
		// Same shop timing as the coin plus button, so any entry path to the shop has a start
		// time.
		m_screen_show_time[typeof(ScreenShop).ToString()] = Time.time;
	}
		
	private void on_button_watch_video_clicked_event_listener()
	{
		track_event(
			new MetricEventData( "WatchVideosTapHereButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD ),
		    MetricsLevel.Info2
		);
	}

	private void on_object_spawned_listener( WorldObject obj )
	{
		string source = null;
		// Spawns whose source is not in SPAWN_SOURCE are ignored.
		if( !SPAWN_SOURCE.TryGetValue( obj.SpawnSource, out source ) )
		{
			return;
		}
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ SOURCE_DATA_KEY ] = source;
		additional[ ID_DATA_KEY ]     = obj.LootReference.UniqueID;
		track_event(
			new MetricEventData( "Spawn", SUBTYPE_1_ITEMS, additional ),
		    MetricsLevel.Info2
		);
	}

	private void on_resource_changed_listener( PlayerResourceType type, int new_value, int delta, PlayerResourceSource source )
	{
		string type_name = null;
		// Both lookups must succeed; a resource type or source missing from its table drops the
		// change without any event.
		if( !RESOURCE_NAME.TryGetValue( type, out type_name ) )
		{
			return;
		}
		string source_name = null;
		if( !PLAYER_RESOURCE_CHANGE_SOURCE.TryGetValue( source, out source_name ) )
		{
			return;
		}

		// A delta of zero counts as Earned. The value is the magnitude, so a delta of -25 gives
		// Spent with 25; Math.Abs throws OverflowException for int.MinValue.
		string event_key = delta >= 0 ? "Earned" : "Spent";

		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ SOURCE_DATA_KEY ] = source_name;
		int resource_delta = System.Math.Abs( delta );

		track_event(new MetricEventData( event_key, SUBTYPE_1_RESOURCES, type_name, additional, resource_delta ),			
		            MetricsLevel.Info3 );
		// A mystery-reward gain that follows a redirect from the capsule mystery reward also
		// counts as a completed video, with the same amount.
		if( source == PlayerResourceSource.MysteryReward && GameHelperPC2.LastWebRedirectSource == WebRedirectSource.CapsuleMysteryReward )
		{
			Dictionary<string, string> reward_completed_additional = new Dictionary<string, string>();
			reward_completed_additional[ REWARD_DATA_KEY ] = type_name;
			track_event(
				new MetricEventData( "VideoCompleted", SUBTYPE_1_FREE_OFFERS, SUBTYPE_2_MYSTERY_BOX, reward_completed_additional, resource_delta ),
			    MetricsLevel.Info3
			);
		}
	}

	private void on_loot_acquired_listener( LootEventData loot_event_data )
	{
		// Prize wheel acquisitions leave here without touching the fail streak;
		// on_prize_wheel_spin_listener reports them instead.
		if( loot_event_data.acquisition_type == AcquisitionType.PrizeWheel )
		{
			return;
		}
		if( loot_event_data.acquisition_type == AcquisitionType.ClawGrab || 
		   loot_event_data.acquisition_type == AcquisitionType.BoostMagnetClaw )
		{
			// A claw or magnet collection ends the failed-grab streak built in
			// on_claw_state_change_listener. The reset happens before the name lookup, so it
			// applies even when no Collect event follows.
			m_consecutive_fails = 0;
		}

		string type = null;
		if( !ACQUISITION_TYPE.TryGetValue( loot_event_data.acquisition_type, out type ) )
		{
			return;
		}
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ TYPE_DATA_KEY ]  = type;
		additional[ ID_DATA_KEY ]    = loot_event_data.loot.UniqueID;
		// Grabs is the grabs_elapsed value carried by the loot event.
		additional[ GRABS_DATA_KEY ] = loot_event_data.grabs_elapsed.ToString();
		track_event(
			new MetricEventData( "Collect", SUBTYPE_1_ITEMS, additional ),
		    MetricsLevel.Info2
		);
	}


	/// <summary>
	///  Callback listener for when a reward is acquired through the prize wheel.
	/// </summary>
	private void on_prize_wheel_spin_listener( LootBase loot, bool free_spin )
	{

		// Counted before the reward checks, so spins whose reward goes unreported still add to the
		// Spins value sent when the wheel screen closes.
		++m_prize_wheel_spins;

		int reward_value = 1;
		string reward = null;
		if( loot is LootPrize )
		{
			LootPrize loot_prize = (LootPrize)loot;
			reward = loot_prize.UniqueID;
		}
		else if( loot is LootPrizeWheelResource )
		{
			LootPrizeWheelResource loot_resource = (LootPrizeWheelResource)loot;
			RewardResource rs = loot_resource.AcquisitionReward;
			string temp = "Jackpot"; // Premium currency rewards are reported as a jackpot.
			// The && short-circuits for premium currency, so the lookup never runs and temp keeps
			// its initial value. For any other type, TryGetValue overwrites temp, or the spin goes
			// unreported.
			if( rs.ResourceType != PlayerResourceType.CurrencyPremium &&
			    !RESOURCE_NAME.TryGetValue( rs.ResourceType, out temp ) )
			{
				return;
			}
			reward = temp;
			// Only resource rewards carry an amount; prizes and claws report 1.
			reward_value = rs.Amount;
		}
		else if( loot is LootCapsuleClaw )
		{
			reward = "Claw";
		}
		else
		{
			// Any other loot type is not reported.
			return;
		}

		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ TYPE_DATA_KEY ]  = free_spin ? "Free" : "Paid";
		additional[ REWARD_DATA_KEY ] = reward;
		track_event(
			new MetricEventData( "PrizeWheelSpin", SUBTYPE_1_UI, additional, reward_value ),
		    MetricsLevel.Info2
		);
	}

	private void on_claw_state_change_listener( ClawState claw_state )
	{
		if( claw_state == ClawState.WaitingForReturn )
		{
			// Copies the grip detector's collisions into a new list, so the snapshot stays fixed
			// even if the detector's collection changes afterwards.
			m_grabbed_objects = new List<WorldObject>( ClawManager.Current.GripDetector.Collisions );
		}

		if( claw_state == ClawState.Opening && MonoBehaviourSingleton<Rope>.Instance.State == RopeState.WaitingAtBin )
		{
			// the player failed to grab anything this time so update the streak.
			m_consecutive_fails++;

			// Each object in the snapshot taken at WaitingForReturn is reported as dropped and
			// tagged with the streak just incremented, so the third failure in a row reports "3".
			foreach( WorldObject obj in m_grabbed_objects )
			{
				// Entries destroyed after the snapshot compare equal to null through Unity's
				// overloaded == and are skipped.
				if( obj == null )
				{
					continue;
				}

				Dictionary<string, string> drop_additional = new Dictionary<string, string>();
				drop_additional[ ID_DATA_KEY ]       = obj.LootReference.UniqueID;
				drop_additional[ "Failures" ] = m_consecutive_fails.ToString();
				track_event(
					new MetricEventData( "DropItem", SUBTYPE_1_GRABBING, drop_additional ),
				    MetricsLevel.Info2
				);
			}
		}
	}

	private void on_claw_resource_proc_listener( PlayerResourceType resource_type, int amount, int attribute_level )
	{
		string type = null;
		// Only experience, primary and limited currency have proc names; any other type leaves
		// type null, and no event is sent.
		switch( resource_type )
		{
		case PlayerResourceType.XP:
			type = "ProcBonusExp";
			break;

		case PlayerResourceType.CurrencyPrimary:
			type = "ProcBonusTickets";
			break;

		case PlayerResourceType.CurrencyLimited:
			type = "ProcBonusCoins";
			break;
		}

		if( string.IsNullOrEmpty( type ) )
		{
			return;
		}

		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ TYPE_DATA_KEY ] = type;
		additional[ LEVEL_DATA_KEY ] = attribute_level.ToString();
		// Uses the same ClawProc event name as on_claw_proc_listener; the Type value tells the two
		// apart.
		track_event(
			new MetricEventData( "ClawProc", SUBTYPE_1_GRABBING, additional ),
		    MetricsLevel.Info2
		);
	}

	private void on_claw_proc_listener( ClawBonusBase claw_bonus )
	{
		string type = null;
		// Bonus types missing from CLAW_BONUS_NAME produce no event.
		if( !CLAW_BONUS_NAME.TryGetValue( claw_bonus.ClawBonusType, out type ) )
		{
			return;
		}
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ TYPE_DATA_KEY ]  = type;
		additional[ LEVEL_DATA_KEY ] = claw_bonus.Level.ToString();
		track_event(
			new MetricEventData( "ClawProc", SUBTYPE_1_GRABBING, additional ),
		    MetricsLevel.Info2
		);
	}

	private void on_prize_line_complete_listener( PrizeLine prize_line, AcquisitionType acquisition_type )
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ MACHINE_DATA_KEY ] = MachineManager.CurrentMachineType.ToString();
		// Display names are sent with spaces removed, as in the A/B state names.
		additional[ NAME_DATA_KEY ]    = prize_line.DisplayName.Replace( " ", null );
		additional[ LEVEL_DATA_KEY ]   = prize_line.Level.ToString();
		track_event(
			new MetricEventData( "PrizeLineCompleted", SUBTYPE_1_PROGRESSION, additional ),
		    MetricsLevel.Info1
		);
	}

	private void on_all_current_prize_lines_complete_listener()
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ MACHINE_DATA_KEY ] = MachineManager.CurrentMachineType.ToString();
		track_event(
			new MetricEventData( "MachineCompleted", SUBTYPE_1_PROGRESSION, additional ),
		    MetricsLevel.Info1
		);
	}

	private void on_machine_unlocked_listener( MachineType type )
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ MACHINE_DATA_KEY ] = type.ToString();
		track_event(
			new MetricEventData( "MachineUnlocked", SUBTYPE_1_PROGRESSION, additional ),
		    MetricsLevel.Info1
		);
	}

	private void on_boost_activated_listener( Boost boost, BoostActivationType activation_type, float time_added )
	{
		string name = null;
		if( !BOOST_NAME.TryGetValue( boost.BoostType, out name ) )
		{
			return;
		}
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ TYPE_DATA_KEY ] = name;
		// Seconds added are rounded up, so 12.2 s is reported as "13".
		additional[ TIME_DATA_KEY ] = Mathf.CeilToInt( time_added ).ToString();
		track_event(
			new MetricEventData( "BoostActivated", SUBTYPE_1_ITEMS, additional ),
		    MetricsLevel.Info3
		);
	}

	private void on_prize_line_toaster_activated_listener( PrizeLine prize_line )
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ NAME_DATA_KEY ] = prize_line.DisplayName.Replace( " ", null );
		track_event(
			new MetricEventData( "TapPrizeLineToast", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional ),
		    MetricsLevel.Info2
		);
	}

	private void on_cross_promo_toast_shown_listener( string campaign_name )
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ CAMPAIGN_KEY ] = campaign_name;
		track_event(
			new MetricEventData( "CrossPromoDisplayed", SUBTYPE_1_UI, SUBTYPE_2_TOASTS, additional ),
		    MetricsLevel.Info3
		);
	}

	/// <summary>
	/// Offer shown, tapped and accepted each send their own event, all keyed by the same boost
	/// name.
	/// </summary>
	private void on_boost_offer_available_listener( BoostOffer boost_offer )
	{
		string name = null;
		if( !BOOST_NAME.TryGetValue( boost_offer.BoostType, out name ) )
		{
			return;
		}
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ TYPE_DATA_KEY ] = name;
		track_event(
			new MetricEventData( "BoostOfferImpression", SUBTYPE_1_UI, SUBTYPE_2_TOASTS, additional ),
		    MetricsLevel.Info2
		);
	}

	private void on_boost_offer_viewed_listener( BoostOffer offer )
	{
		string name = null;
		if( !BOOST_NAME.TryGetValue( offer.BoostType, out name ) )
		{
			return;
		}
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ TYPE_DATA_KEY ] = name;
		track_event(
			new MetricEventData( "TapBoostOffer", SUBTYPE_1_UI, SUBTYPE_2_TOASTS, additional ),
		    MetricsLevel.Info2
		);
	}

	private void on_boost_offer_accepted_listener( BoostOffer offer )
	{
		string name = null;
		if( !BOOST_NAME.TryGetValue( offer.BoostType, out name ) )
		{
			return;
		}
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ TYPE_DATA_KEY ]  = name;
		// Gems is the change amount of the offer product's price.
		additional[ GEMS_DATA_KEY ]  = offer.Product.Price.ChangeAmount.ToString();
		track_event(
			new MetricEventData( "PurchaseBoostOffer", SUBTYPE_1_UI, SUBTYPE_2_TOASTS, additional ),
		    MetricsLevel.Info2
		);
	}

	private void on_popup_show_listener( PopupBase popup )
	{
		// Only the two popup types checked here send an event; other popups are ignored.
		if( popup is PopupSaleCurrencyPremium )
		{
			track_event(
				new MetricEventData( "SalePopUp", SUBTYPE_1_UI, SUBTYPE_2_SALE_IMPRESSIONS ),
			    MetricsLevel.Info2
			);
		}
		else if( popup is PopupMysteryReward )
		{
			track_event(
				new MetricEventData( "PopUpImpression", SUBTYPE_1_FREE_OFFERS, SUBTYPE_2_MYSTERY_BOX ),
			    MetricsLevel.Info3
			);
		}
	}

	private void on_popup_starter_pack_shown_from_pending_listener()
	{
		track_event(
			new MetricEventData( "StarterPackPopUp", SUBTYPE_1_UI, SUBTYPE_2_SALE_IMPRESSIONS ),
		    MetricsLevel.Info2
		);
	}

	private void on_prizes_sold_listener( LootPrize prize, int count )
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ MACHINE_DATA_KEY ] = prize.MachineType.ToString();
		additional[ "Prize"          ] = prize.UniqueID;
		// Tickets is the per-prize sell amount times the count sold, so 15 each for 4 prizes gives
		// 60.
		additional[ TICKETS_DATA_KEY ] = ( prize.SellValue.ChangeAmount * count ).ToString();
		track_event(
			new MetricEventData( "SellPrize", SUBTYPE_1_INVENTORY, additional ),
		    MetricsLevel.Info2
		);
	}

	private void on_claw_sold_listener( ClawSaveData claw_save_data )
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		// The sell value is computed by ClawHelper from this claw's save data.
		additional[ TICKETS_DATA_KEY ] = ClawHelper.Instance.get_sell_value( claw_save_data ).ChangeAmount.ToString();
		track_event(
			new MetricEventData( "SellClaw", SUBTYPE_1_INVENTORY, additional ),
		    MetricsLevel.Info2
		);
	}

	private void on_claw_equiped_listener( ClawSaveData current, ClawSaveData previous )
	{
		track_event(
			new MetricEventData( "EquipClaw", SUBTYPE_1_INVENTORY ),
		    MetricsLevel.Info2
		);
	}

	private void on_claw_upgraded_listener( ClawSaveData claw_save_data, ClawAttribute[] upgraded_attributes )
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ LEVEL_DATA_KEY ] = claw_save_data.Level.ToString();
		track_event(
			new MetricEventData( "UpgradeClaw", SUBTYPE_1_INVENTORY, additional ),
		    MetricsLevel.Info2
		);
	}

	private void on_product_purchased_listener( ProductBase product )
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();

		// The product type checks are not chained with else, and all of them write into the same
		// additional dictionary.
		ProductStandardCurrencyLimited s = product as ProductStandardCurrencyLimited;
		if( s != null )
		{
			additional[ PACKAGE_DATA_KEY] = "Tier" + ( (int)s.ProductVariant ).ToString();
			// Gems adds the price's change amount to the current balance of the price's resource
			// type, so a balance of 40 and a change amount of 10 report 50.
			additional[ GEMS_DATA_KEY   ] = ( MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( s.Price.ResourceType ) + s.Price.ChangeAmount ).ToString();
			additional[ COINS_DATA_KEY  ] = s.Amount.ToString();
			track_event(
				new MetricEventData( "PurchaseCoins", SUBTYPE_1_SHOP, additional ),
			    MetricsLevel.Impact
			);
		}

		ProductIAPCurrencyLimited i = product as ProductIAPCurrencyLimited;
		if( i != null )
		{
			additional[ SALE_DATA_KEY    ] = i.IsOnSale.ToString();
			additional[ PACKAGE_DATA_KEY ] = "Variant" + ( (int)i.ProductVariant ).ToString();
			additional[ COINS_DATA_KEY   ] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.CurrencyLimited ).ToString();
			track_event(
				new MetricEventData( "PurchaseCoins", SUBTYPE_1_SHOP, additional ),
			    MetricsLevel.Impact
			);
		}

		ProductIAPCurrencyPremium p = product as ProductIAPCurrencyPremium;
		if( p != null )
		{
			// Premium products with a variant number of 101 or above are reported as starter pack
			// purchases, with Gems set to the premium balance minus the product amount, e.g. 300 -
			// 250 = 50.
			if( (int)p.ProductVariant >= 101 )
			{
				additional[ GEMS_DATA_KEY ] = ( MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.CurrencyPremium ) - p.Amount ).ToString();
				track_event(
					new MetricEventData( "PurchaseStarterPack", SUBTYPE_1_SHOP, additional ),
				    MetricsLevel.Impact
				);
			}
			else
			{
				additional[ SALE_DATA_KEY    ] = p.IsOnSale.ToString();
				additional[ PACKAGE_DATA_KEY ] = "Variant" + ( (int)p.ProductVariant ).ToString();
				// Here Gems is the premium balance as read when the event fires.
				additional[ GEMS_DATA_KEY    ] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( PlayerResourceType.CurrencyPremium ).ToString();
				track_event(
					new MetricEventData( "PurchaseGems", SUBTYPE_1_SHOP, additional ),
				    MetricsLevel.Impact
				);
			}
		}
	}

	private void on_boost_purchased_listener( ProductStandardBoost product )
	{
		string name = null;
		if( !BOOST_NAME.TryGetValue( product.BoostType, out name ) )
		{
			return;
		}
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ BOOSTS_DATA_KEY ] = name;
		// Uses the same balance-plus-price formula as the standard coin purchase; Time is the
		// boost's ActivationDurationIAP.
		additional[ GEMS_DATA_KEY    ] = ( MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount( product.Price.ResourceType ) + product.Price.ChangeAmount ).ToString();
		additional[ TIME_DATA_KEY    ] = MonoBehaviourSingleton<BoostManager>.Instance.get_boost( product.BoostType ).ActivationDurationIAP.ToString();
		track_event(
			new MetricEventData( "PurchaseBoost", SUBTYPE_1_SHOP, additional ),
		    MetricsLevel.Impact
		);
	}

	private void on_tutorial_dismiss_listener( TutorialBase tutorial )
	{
		string tutorial_name = null;
		if( !TUTORIAL_METRICS.TryGetValue( tutorial.GetType(), out tutorial_name ) )
		{
			return;
		}
		Dictionary<string, string> additional = new Dictionary<string, string>();
		// Total play time rounded up to whole seconds.
		additional[ TIME_DATA_KEY ] = Mathf.CeilToInt( Main.PlayTimeSeconds ).ToString();
		track_event(
			new MetricEventData( tutorial_name, SUBTYPE_1_FUNNELS, SUBTYPE_2_FTUE, additional ),
		    MetricsLevel.Info3
		);
	}

	private void on_mission_complete_listener( Mission mission, bool force_skipped )
	{
		// A mission counts as Preset when any linear generator shares its generator ID, and as
		// Generated otherwise.
		LinearMissionGenerator preset_gen = MonoBehaviourSingleton<MissionManager>.Instance.LinearMissionGenerators.
			FirstOrDefault( x => x.UniqueGeneratorID == mission.UniqueGeneratorID );
		string mission_type = preset_gen != null ? "Preset" : "Generated";
		string event_name   = force_skipped ? "Skipped" : "Completed";
		int mission_id = 0;
		// The first run of digits in the generator ID becomes the ID, so "gen_12_b3" gives 12. No
		// digits, or a number too large for int, makes TryParse fail, and the ID is reported as
		// int.MaxValue.
		if( !int.TryParse( Regex.Match( mission.UniqueGeneratorID, @"\d+" ).Value, out mission_id ) )
		{
			mission_id = int.MaxValue;
		}
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ TYPE_DATA_KEY ] = mission_type;
		additional[ ID_DATA_KEY ]   = mission_id.ToString();
		track_event(
			new MetricEventData( event_name, SUBTYPE_1_PROGRESSION, SUBTYPE_2_MISSIONS, additional ),
		    MetricsLevel.Info1
		);
		// Only send FTUE metrics for preset missions.
		if( preset_gen != null )
		{
			Dictionary<string, string> aux = new Dictionary<string, string>();
			aux[ ID_DATA_KEY ] = mission_id.ToString();
			// A funnel step named "Missions" with the same numeric ID.
			track_event(
				new MetricEventData( SUBTYPE_2_MISSIONS, SUBTYPE_1_FUNNELS, aux ),
			    MetricsLevel.Info3
			);
		}
	}

	private void on_feedback_click_listener()
	{
		track_event(
			new MetricEventData( "ContactUs", SUBTYPE_1_FEEDBACK ),
		    MetricsLevel.Info2
		);
	}

	private void on_rate_us_clicked_listener()
	{
		track_event(
			new MetricEventData( "RateGame", SUBTYPE_1_FEEDBACK ),
		    MetricsLevel.Info2
		);
	}

	private void on_game_notification_processed_listener( GameNotificationBase notif )
	{
		string reward_name = "Null";
		int    change      = 1;
		// With no positive reward amount, the event still goes out with reward "Null" and value 1.
		// With a positive amount, that amount becomes the value, and a resource type without a
		// name drops the event.
		if( notif.Reward.ChangeAmount > 0 )
		{
			change = notif.Reward.ChangeAmount;
			if( !RESOURCE_NAME.TryGetValue( notif.Reward.ResourceType, out reward_name ) )
			{
				return;
			}
		}

		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ NAME_DATA_KEY   ] = notif.NotificationType.ToString();
		additional[ REWARD_DATA_KEY ] = reward_name;
		track_event(
			new MetricEventData( "Local", "Notifications", additional, change ),
		    MetricsLevel.Impact
		);
	}

	private void on_incentivized_award_points_listener( ref RewardGrantedInfo info )
	{
		// Rewards that are zero or negative send nothing. Otherwise the provider name picks the
		// route: a name containing the offer-wall provider goes to the offer-wall tracker, and any
		// other name goes to the video path.
		if( info.m_reward_amount <= 0 )
		{
			return;
		}

		if( info.m_provider_name.Contains( "Tapjoy" ) )
		{
			track_tapjoy_points_awarded( info.m_reward_amount );
		}
		else
		{
			track_video_points_awarded( info.m_reward_amount );
		}
	}

	private void on_before_web_redirect_listener( WebRedirectDestination dest, WebRedirectSource source )
	{
		// Only redirects to the offer-wall destination are reported.
		if( dest != WebRedirectDestination.Tapjoy )
		{
			return;
		}
		track_event(
			new MetricEventData( "TapjoyOpened", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION ),
		    MetricsLevel.Info3
		);
	}

	private void on_incentivized_dismissed_listener( string provider )
	{
		// Providers are matched by substring on their name, and dismissals from any other provider
		// are ignored.
		if( !provider.Contains( "Tapjoy" ) )
		{
			return;
		}
		track_event(
			new MetricEventData( "TapjoyClosed", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION ),
		    MetricsLevel.Info3
		);
	}

	private void on_incentivized_failed_listener( string provider )
	{
		// Failures are filtered the same way as dismissals.
		if( !provider.Contains( "Tapjoy" ) )
		{
			return;
		}
		track_event(
			new MetricEventData( "TapjoyFailed", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION ),
		    MetricsLevel.Info3
		);
	}

	private void track_video_points_awarded( int points )
	{
		// Counts only when the last web redirect came from the free premium currency entry; the
		// Gems value is the video reward amount set by the A/B variable.
		if( GameHelperPC2.LastWebRedirectSource == WebRedirectSource.FreeCurrencyPremium )
		{
			Dictionary<string, string> additional = new Dictionary<string, string>();
			additional[ GEMS_DATA_KEY ] = ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value.ToString();
			track_event(
				new MetricEventData( "FreeGemsVideoCompleted", SUBTYPE_1_FREE_OFFERS, additional ),
			    MetricsLevel.Info3
			);
		}
	}

	private void track_tapjoy_points_awarded( int points )
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		// The awarded points are reported under the Coins key.
		additional[ COINS_DATA_KEY ] = points.ToString();
		track_event(
			new MetricEventData( "OfferWallOfferCompleted", SUBTYPE_1_FREE_OFFERS, additional ),
		    MetricsLevel.Info3
		);
	}

	private void on_mystery_reward_requested_listener( RewardBase reward )
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		// The reward name may be null when a resource reward's type has no name; see
		// get_reward_metrics_name.
		additional[ REWARD_DATA_KEY ] = get_reward_metrics_name( reward );
		int delta = get_reward_metrics_value( reward );
		track_event(
			new MetricEventData( "OfferAccepted", SUBTYPE_1_FREE_OFFERS, SUBTYPE_2_MYSTERY_BOX, additional, delta ),
		    MetricsLevel.Info3
		);
	}

	private void on_mystery_reward_declined_listener( RewardBase reward )
	{
		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional[ REWARD_DATA_KEY ] = get_reward_metrics_name( reward );
		int delta = get_reward_metrics_value( reward );
		track_event(
			new MetricEventData( "OfferRejected", SUBTYPE_1_FREE_OFFERS, SUBTYPE_2_MYSTERY_BOX, additional, delta ),
		    MetricsLevel.Info3
		);
	}

	private void on_highest_app_user_friend_count_changed_listener( int delta )
	{
		// Sent with no extra data; the change in friend count is the event value.
		track_event(
			new MetricEventData( "FriendsAdded", SUBTYPE_1_SOCIAL, SUBTYPE_2_FACEBOOK, null, delta ),
		    MetricsLevel.Info3
		);
	}

	private void on_advertiser_id_obtained_listener( string id )
	{
		bool is_new_game_install = false;
		Metrics.initialize( id, Main.IsFirstSession, is_new_game_install );

		// The sampling thresholds for the two adapters come from A/B variables and are set before
		// any queued event is sent.
		Metrics.set_random_sampling_threshold( "LeanplumMetricsAdapter", ABVariables.RANDOM_SAMPLING_THRESHOLD_LEANPLUM.Value );
		Metrics.set_random_sampling_threshold( "GCMetricsAdapter", ABVariables.RANDOM_SAMPLING_THRESHOLD_DALROMEX.Value );

		// Set before the queue is drained, so the replayed track_event calls send instead of
		// queuing again. Events raised from here on go straight out, even while older ones still
		// wait for the managers.
		s_metrics_initialized = true;

		if( Main.AreGlobalManagersLoaded )
		{
			process_event_queue();
		}
		else
		{
			// If the managers are not loaded yet, draining waits for their load event.
			Main.on_global_managers_loaded_event += on_global_managers_loaded_listener;
		}
	}

	private void on_global_managers_loaded_listener()
	{
		// Unsubscribes first, so this handler drains the queue only once.
		Main.on_global_managers_loaded_event -= on_global_managers_loaded_listener;
		process_event_queue();
	}

	/// <summary>
	///  Track all the events that have been queued.
	/// </summary>
	private void process_event_queue()
	{
		// Each dequeued event goes back through track_event; since the flag is already set, it is
		// sent with the current global balances.
		while( s_event_queue.Count > 0 )
		{
			MetricsData data = s_event_queue.Dequeue();
			track_event( data.EventData, data.MetricsLevel );
		}
	}

	/*  Mono Functions  */
	void Update() // Process game timer.
	{
		if( !Main.IsWorldPaused ) // Only process when NOT paused
		{
			//idle time counter. How long since the last time that the player drops. 
			m_idle_grab_counter += Time.deltaTime;
		}
	}

	void Awake()
	{
		// Registers this component as the singleton instance that track_event reaches through
		// GameMetrics.Instance.
		MonoBehaviourSingleton<GameMetrics>.Instance = this;

		if( Enum.GetValues( typeof(PlayerResourceSource) ).Length - 1 != PLAYER_RESOURCE_CHANGE_SOURCE.Count )
		{
			// Configured names is not the same length as source enum.
		}

		if( Enum.GetValues( typeof(SpawnSource) ).Length != SPAWN_SOURCE.Count )
		{
			// Configured names is not the same length as source enum.
		}

		if( Enum.GetValues( typeof(BoostType) ).Length - 1 != BOOST_NAME.Count )
		{
			// Configured names is not the same length as source enum.
		}

		if( Enum.GetValues( typeof(AcquisitionType) ).Length != ACQUISITION_TYPE.Count )
		{
			// Configured names is not the same length as source enum.
		}
	}
}
