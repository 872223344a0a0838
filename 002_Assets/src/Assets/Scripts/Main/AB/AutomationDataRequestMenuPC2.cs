/*
 * Builds the nested dictionaries that an automation data request menu returns for general status,
 * resources and screens, reading live values from singleton managers and the Statistics counters
 * at call time. Each override assembles small sub-dictionaries first and nests them under fixed
 * string keys, so those key names are the output format. Values are snapshots, and nothing is
 * cached between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AutomationDataRequestMenuPC2 : AutomationDataRequestMenu
{
	/// <summary>
	/// Settings report whether audio is on, so the mute flags are negated: MuteMusic true gives
	/// Music false.
	/// </summary>
	protected override Dictionary<string, object> on_general_status_menu()
	{
		Dictionary<string, object> settings = new Dictionary<string, object>
		{
			{
				"Music",
				!MonoBehaviourSingleton<SoundManager>.Instance.MuteMusic
			},
			{
				"Sound",
				!MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX
			},
			{
				"Notifications",
				Main.NotificationsOn
			},
			{
				"DoubleTapGrab",
                Main.DoubleClickGrab
			}
		};
		// Account link states come from each login manager's IsLoggedIn flag at the moment of the
		// call.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{
				"Settings",
				settings
			},
			{
				"FacebookConnected",
				GCFacebookManager.Instance.IsLoggedIn
			},
			{
				"GoogleConnected",
				GCGooglePlayGamesManager.Instance.IsLoggedIn
			}
		};
		return data;
	}

	protected override Dictionary<string, object> on_resources_menu()
	{
		Dictionary<string, object> xp_data = new Dictionary<string, object>
		{
			{
				"CurrentLevel",
				MonoBehaviourSingleton<Player>.Instance.Level
			},
			{
				"TotalXP",
				MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.XP)
			}
		};
		// TotalCount is the number of claw capsules acquired plus one, so 4 acquired claw capsules
		// reports 5; CurrentCount is the size of the claw inventory now.
		Dictionary<string, object> claws = new Dictionary<string, object>
		{
			{
				"TotalCount",
				Statistics.NumLootCapsuleClawAquired + 1
			},
			{
				"CurrentCount",
				MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Count
			}
		};
		Dictionary<string, object> prize_wheel = new Dictionary<string, object>
		{
			{
				"TotalSpins",
				Statistics.NumPrizeWheelSpinAttempts
			}
		};
		Dictionary<string, object> capsules = new Dictionary<string, object>
		{
			{
				"TotalCount",
				Statistics.NumLootCapsuleAquired
			},
			{
				"TotalClawCount",
				Statistics.NumLootCapsuleClawAquired
			},
			{
				"TotalBoostCount",
				Statistics.NumLootCapsuleBoostAcquired
			},
			{
				"TotalResourceCount",
				Statistics.NumLootCapsuleResourceAcquired
			},
			{
				"TotalMysteryRewardCount",
				Statistics.NumLootCapsuleMysteryRewardAcquired
			}
		};
		// Currency entries share the TotalCount/CurrentCount shape from get_resource_data; Prizes
		// and PrizeLines both walk the same PrizeLines collection, so their lists come out in the
		// same order.
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{
				"Coins",
				get_resource_data(PlayerResourceType.CurrencyLimited)
			},
			{
				"Gems",
				get_resource_data(PlayerResourceType.CurrencyPremium)
			},
			{
				"Tickets",
                get_resource_data(PlayerResourceType.CurrencyPrimary)
			},
			{
				"XP",
				xp_data
			},
			{
				"Boosts",
				get_boosts_data()
			},
			{
				"Prizes",
				get_prizes_data()
			},
			{
				"PrizeLines",
				get_prizelines_data()
			},
			{
				"Claws",
				claws
			},
			{
				"PrizeWheel",
				prize_wheel
			},
			{
				"Capsules",
				capsules
			}
		};
		return data;
	}

	protected override Dictionary<string, object> on_screens_menu()
	{
		// The result stays empty when there is no top screen and the current machine type is 0.
		string currentScreen = string.Empty;
		ScreenBase topScreen = MonoBehaviourSingleton<ScreenManager>.Instance.get_top_screen();
		if (topScreen == null)
		{
			// With no screen on the stack, a nonzero machine type is reported as ScreenMachine
			// followed by that type's formatted value.
			if (MachineManager.CurrentMachineType != 0)
			{
				currentScreen = string.Format("ScreenMachine{0}", MachineManager.CurrentMachineType);
			}
		}
		else
		{
			ScreenShop screenShop = topScreen as ScreenShop;
			// A shop screen is named ScreenShop plus its current display; any other screen is
			// reported by its full type name.
			currentScreen = ((!(screenShop != null)) ? topScreen.GetType().ToString() : string.Format("ScreenShop{0}", screenShop.CurrentDisplay));
		}
		PopupBase topPopup = MonoBehaviourSingleton<PopupManager>.Instance.get_top_popup();
		// An empty string stands for no popup being open.
		string currentPopup = (!(topPopup == null)) ? topPopup.GetType().ToString() : string.Empty;
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{
				"CurrentScreen",
				currentScreen
			},
			{
				"CurrentPopup",
				currentPopup
			}
		};
		return data;
	}

	protected override Dictionary<string, object> on_buttons_menu()
	{
		return null;
	}

	/// <summary>
	/// Pairs the lifetime acquired total from Statistics with the amount currently held; for
	/// example, 120 acquired and 30 held yields TotalCount 120 and CurrentCount 30.
	/// </summary>
	private Dictionary<string, object> get_resource_data(PlayerResourceType resource)
	{
		int amount = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(resource);
		int num_acquired = Statistics.get_num_acquired(resource);
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{
				"TotalCount",
				num_acquired
			},
			{
				"CurrentCount",
				amount
			}
		};
		return data;
	}

	private Dictionary<string, object> get_boosts_data()
	{
		Dictionary<string, object> boosts = new Dictionary<string, object>();
		BoostType[] boost_types = (BoostType[])Enum.GetValues(typeof(BoostType));
		foreach (BoostType boostType in boost_types)
		{
			// The enum member with underlying value 0 is left out; every other member gets an
			// entry keyed by its name, holding collected and purchased counts.
			if (boostType != 0)
			{
				boosts[boostType.ToString()] = new Dictionary<string, object>
				{
					{
						"CollectedCount",
						Statistics.get_boosts_collected_count(boostType)
					},
					{
						"PurchasedCount",
						Statistics.get_boosts_purchased_count(boostType)
					}
				};
			}
		}
		return boosts;
	}

	private Dictionary<string, object> get_prizes_data()
	{
		Dictionary<string, object> prizes_data = new Dictionary<string, object>
		{
			{
				"TotalCount",
				Statistics.NumLootPrizeAquired
			}
		};
		List<object> prize_lines = new List<object>();
		// Builds one entry per prize line with its machine, display name and a map from each
		// prize's object name to its count.
		foreach (PrizeLine prizeLine in MonoBehaviourSingleton<PrizeLineManager>.Instance.PrizeLines)
		{
			List<LootPrize> prizes = MonoBehaviourSingleton<PrizeManager>.Instance.get_prizes(prizeLine.MachineType, prizeLine.PrizeLineType, SortType.DisplayName);
			Dictionary<string, object> prize_line_data = new Dictionary<string, object>();
			Dictionary<string, object> prize_counts = new Dictionary<string, object>();
			foreach (LootPrize prize in prizes)
			{
				// Prizes sharing an object name overwrite each other, so the last one in
				// display-name order wins.
				prize_counts[prize.ObjectName] = prize.PrizeCount;
			}
			prize_line_data["Machine"] = prizeLine.MachineType.ToString();
			prize_line_data["Name"] = prizeLine.DisplayName;
			prize_line_data["CurrentCount"] = prize_counts;
			prize_lines.Add(prize_line_data);
		}
		prizes_data["PrizeLines"] = prize_lines;
		return prizes_data;
	}

	/// <summary>
	/// Lists machine, display name and level for every prize line, in the manager's order.
	/// </summary>
	private List<object> get_prizelines_data()
	{
		List<object> prize_lines = new List<object>();
		foreach (PrizeLine prizeLine in MonoBehaviourSingleton<PrizeLineManager>.Instance.PrizeLines)
		{
			Dictionary<string, object> prize_line_data = new Dictionary<string, object>
			{
				{
					"Machine",
					prizeLine.MachineType.ToString()
				},
				{
					"Name",
					prizeLine.DisplayName
				},
				{
					"Level",
					prizeLine.Level
				}
			};
			prize_lines.Add(prize_line_data);
		}
		return prize_lines;
	}
}
