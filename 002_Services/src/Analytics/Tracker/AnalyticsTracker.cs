/*
 * Sends gameplay, tutorial, shop, economy and ad events to Amplitude, and also to FacebookManager
 * once the Facebook SDK reports it is initialized, and writes each event to the Unity console.
 * Each public event method builds a dictionary of named parameters, sometimes deriving a reason
 * string or an attempt number first, and passes it to LogEvent. Initialize must run before
 * anything else that touches Amplitude: it configures the Amplitude instance, creates the
 * AnalyticsUserData that user properties are read from, and pushes the full property set once.
 * Before Initialize, LogEvent skips Amplitude but still reaches Facebook and the console, while
 * RegisterPurchase has no such guard.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Analytics.UserData;

namespace Analytics.Tracker
{
	public static class AnalyticsTracker
	{
		/// <summary>
		/// Assigned only in Initialize; LogEvent tests it for null, so it doubles as the switch
		/// that turns Amplitude sending on.
		/// </summary>
		private static Amplitude _amplitude;
		/// <summary>
		/// Created in Initialize and read by both property methods; RegisterPurchase also records
		/// purchases into it, so a purchase appears in the next property refresh.
		/// </summary>
		private static AnalyticsUserData _analyticsUserData;

		/// <summary>
		/// Passed to Amplitude's init in Initialize.
		/// </summary>
		private const string AMPLITUDE_API_KEY = "YOUR_AMPLITUDE_API_KEY";

		/// <summary>
		/// Each event name is sent unchanged to Amplitude and Facebook, so renaming a constant
		/// changes the name those services receive and splits data recorded before and after the
		/// change.
		/// </summary>
		private const string EVENT_TUTORIAL_STARTED = "tutorial_started";
		private const string TUTORIAL_HILL1_REACHED = "tutorial_hill1_reached";
		private const string TUTORIAL_HILL1_PASSED = "tutorial_hill1_passed";
		private const string TUTORIAL_HILL2_REACHED = "tutorial_hill2_reached";
		private const string TUTORIAL_HILL2_PASSED = "tutorial_hill2_passed";
		private const string TUTORIAL_POND_REACHED = "tutorial_pond_reached";
		private const string TUTORIAL_DRIVERSLICENSE_SHOWN = "tutorial_driverslicense_shown";
		private const string TUTORIAL_DRIVERSLICENSE_CLOSED = "tutorial_driverslicense_closed";
		private const string TUTORIAL_REWARDSCREEN_SHOWN = "tutorial_rewardscreen_shown";
		private const string TUTORIAL_REWARDSCREEN_CLOSED = "tutorial_rewardscreen_closed";
		private const string TUTORIAL_FINISHED = "tutorial_finished";
		private const string TUTORIAL_FAILED_OUTOFFUEL = "tutorial_failed_outoffuel";
		private const string TUTORIAL_FAILED_DRIVERDOWN = "tutorial_failed_driverdown";
		private const string LEVEL_PURCHASED = "level_purchased";
		private const string VEHICLE_UNLOCKED = "vehicle_unlocked";
		private const string VEHICLE_PURCHASED = "vehicle_purchased";
		private const string GAMEOVER_DOUBLECOINS_WATCHED = "gameover_doublecoins_watched";
		private const string GAMEOVER_RECORD_SHARED = "gameover_record_shared";
		private const string GAMEOVER_ATTEMPT = "gameover_attempt";
		private const string SHOP_SPECIALOFFER_PURCHASED = "shop_specialoffer_purchased";
		private const string SHOP_SPECIALOFFERVEHICLE_PURCHASED = "shop_specialoffervehicle_purchased";
		private const string SHOP_VIPOFFER_SHOWN = "shop_vipoffer_shown";
		private const string SHOP_VIPOFFER_PURCHASEPRESSED = "shop_vipoffer_purchasepressed";
		private const string SHOP_VIPOFFER_PURCHASED = "shop_vipoffer_purchased";
		private const string ECONOMICS_MISSINGGEMS_PURCHASED = "economics_missinggems_purchased";
		private const string ECONOMICS_MISSINGCOINS_PURCHASED = "economics_missingcoins_purchased";
		private const string ECONOMICS_COINS_GAINED = "economics_coins_gained";
		private const string ECONOMICS_COINS_SPENT = "economics_coins_spent";
		private const string ECONOMICS_GEMS_GAINED = "economics_gems_gained";
		private const string ECONOMICS_GEMS_SPENT = "economics_gems_spent";
		private const string SHOP_CHEST_PURCHASED = "shop_chest_purchased";
		private const string SHOP_FREECHEST_CLAIMED = "shop_freechest_claimed";
		private const string SHOP_DAILYVIPCHEST_CLAIMED = "shop_dailyvipchest_claimed";
		private const string CHESTS_TICKETCHEST_PURCHASED = "chests_ticketchest_purchased";
		private const string DOUBLETICKETS_TIME_ADDED = "doubletickets_time_added";
		private const string REWARDEDVIDEO_GAMEOVER_DOUBLECOINS_WATCHED = "rewardedvideo_gameover_doublecoins_watched";
		private const string REWARDEDVIDEO_GAMEOVER_DOUBLECOINS_OPENED = "rewardedvideo_gameover_doublecoins_opened";
		private const string REWARDEDVIDEO_GAMEOVER_DOUBLECOINS_CANCELED = "rewardedvideo_gameover_doublecoins_canceled";
		private const string REWARDEDVIDEO_DOUBLETICKETS_TIME_WATCHED = "rewardedvideo_doubletickets_time_watched";
		private const string REWARDEDVIDEO_DOUBLETICKETS_TIME_OPENED = "rewardedvideo_doubletickets_time_opened";
		private const string REWARDEDVIDEO_DOUBLETICKETS_TIME_CANCELED = "rewardedvideo_doubletickets_time_canceled";
		private const string REWARDEDVIDEO_CHESTS_FREEGIFT_WATCHED = "rewardedvideo_chests_freegift_watched";
		private const string REWARDEDVIDEO_CHESTS_FREEGIFT_OPENED = "rewardedvideo_chests_freegift_opened";
		private const string REWARDEDVIDEO_CHESTS_FREEGIFT_CANCELED = "rewardedvideo_chests_freegift_canceled";
		private const string INTERSTITIAL_GAMEOVER_SHOWN = "interstitial_gameover_shown";
		private const string REVENUE = "revenue";
		
		/// <summary>
		/// The two assignments must come before AddUserProperties, which reads both fields. Calling
		/// Initialize again replaces both objects and sends every property again.
		/// </summary>
		public static void Initialize()
		{
			_amplitude = Amplitude.Instance;
			_amplitude.logging = false;
			_amplitude.trackSessionEvents(true);
			_amplitude.init(AMPLITUDE_API_KEY);
			// The AnalyticsUserData constructor initializes its session and game statistics, so a
			// new instance here starts those again.
			_analyticsUserData = new AnalyticsUserData();
			AddUserProperties();
		}

		public static void TutorialStarted()
		{
			var attemptNumber = GetTutorialStartedAttemptNumber();
			var eventParams = new Dictionary<string, object>() {{"attempt_number", attemptNumber}};
			LogEvent(EVENT_TUTORIAL_STARTED, eventParams);
		}

		/// <summary>
		/// Reads the attempt counter that GamePreferences keeps under the level key
		/// "LevelDownhill", so every tutorial event that reports attempts shares that level's
		/// counter.
		/// </summary>
		private static int GetTutorialStartedAttemptNumber()
		{
			return GamePreferences.GetLevelStartedAttemptNumber("LevelDownhill");
		}
		
		/// <summary>
		/// Only hill numbers 1 and 2 map to events; any other value, such as 0 or 3, writes a Unity
		/// error and sends nothing.
		/// </summary>
		public static void TutorialHillReached(int hillNumber)
		{
			switch (hillNumber)
			{
				case 1:
					LogEvent(TUTORIAL_HILL1_REACHED);
					break;
				
				case 2:
					LogEvent(TUTORIAL_HILL2_REACHED);
					break;
				
				default:
					Debug.LogError("Invalid hill number for TutorialHillReached: " + hillNumber);
					break;
			}
		}

		/// <summary>
		/// Same mapping as TutorialHillReached: 1 and 2 send their passed events, anything else
		/// only logs an error.
		/// </summary>
		public static void TutorialHillPassed(int hillNumber)
		{
			switch (hillNumber)
			{
				case 1:
					LogEvent(TUTORIAL_HILL1_PASSED);
					break;
				
				case 2:
					LogEvent(TUTORIAL_HILL2_PASSED);
					break;
				
				default:
					Debug.LogError("Invalid hill number for TutorialHillPassed: " + hillNumber);
					break;
			}
		}
		
		/// <summary>
		/// The duration is sent exactly as the caller measured it; no conversion happens here.
		/// </summary>
		public static void TutorialPondReached(int durationSeconds)
		{
			var eventParams = new Dictionary<string, object>() {{"duration_seconds", durationSeconds}};
			LogEvent(TUTORIAL_POND_REACHED, eventParams);
		}

		public static void TutorialDriverslicenseShown()
		{
			LogEvent(TUTORIAL_DRIVERSLICENSE_SHOWN);
		}

		/// <summary>
		/// The three connection states are sent as separate boolean parameters, so all
		/// combinations, including all false, are recorded.
		/// </summary>
		public static void TutorialDriverslicenseClosed(bool isNameEntered, bool isFacebookConnected, bool isGoogleConnected)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"is_name_entered", isNameEntered},
				{"is_facebook_connected", isFacebookConnected},
				{"is_google_connected", isGoogleConnected}
			};
			
			LogEvent(TUTORIAL_DRIVERSLICENSE_CLOSED, eventParams);
		}
		
		public static void TutorialRewardscreenShown()
		{
			LogEvent(TUTORIAL_REWARDSCREEN_SHOWN);
		}

		public static void TutorialRewardscreenClosed(bool isGiftWatched)
		{
			var eventParams = new Dictionary<string, object>() {{"is_gift_watched", isGiftWatched}};
			LogEvent(TUTORIAL_REWARDSCREEN_CLOSED, eventParams);
		}
		
		/// <summary>
		/// The attempt count is read again at finish time and sent as total_attempts, so a tutorial
		/// started three times reports 3 here.
		/// </summary>
		public static void TutorialFinished(int totalDurationSeconds)
		{
			var attemptNumber = GetTutorialStartedAttemptNumber();
			var eventParams = new Dictionary<string, object>()
			{
				{"total_attempts", attemptNumber},
				{"total_duration_seconds", totalDurationSeconds}
			};
			
			LogEvent(TUTORIAL_FINISHED, eventParams);
		}
		
		/// <summary>
		/// This and TutorialFailedDriverdown send the same two parameters and differ only in event
		/// name, so the failure cause lives in the event name, not in a parameter.
		/// </summary>
		public static void TutorialFailedOutoffuel(int distanceMeters)
		{
			var attemptNumber = GetTutorialStartedAttemptNumber();
			var eventParams = new Dictionary<string, object>()
			{
				{"distance_meters", distanceMeters},
				{"attempt_number", attemptNumber}
			};
			
			LogEvent(TUTORIAL_FAILED_OUTOFFUEL, eventParams);
		}
		
		public static void TutorialFailedDriverdown(int distanceMeters)
		{
			var attemptNumber = GetTutorialStartedAttemptNumber();
			var eventParams = new Dictionary<string, object>()
			{
				{"distance_meters", distanceMeters},
				{"attempt_number", attemptNumber}
			};
			
			LogEvent(TUTORIAL_FAILED_DRIVERDOWN, eventParams);
		}
		
		public static void LevelPurchased(string levelName)
		{
			var eventParams = new Dictionary<string, object>() {{"level_name", levelName}};
			LogEvent(LEVEL_PURCHASED, eventParams);
		}
		
		/// <summary>
		/// The distance flag is tested first, so it wins when both flags are true. With vehicleName
		/// "Jeep", false and true gives "Jeep_special_offer"; both false gives "unknown".
		/// </summary>
		public static void VehicleUnlocked(string vehicleName, bool unlockDistancePassed, bool vehiclePurchased)
		{
			var unlockReason =
				unlockDistancePassed ? "passed_required_distance" :
				vehiclePurchased ? $"{vehicleName}_special_offer" :
				"unknown";

			var eventParams = new Dictionary<string, object>()
			{
				{"vehicle_name", vehicleName}, 
				{"reason", unlockReason}
			};
			
			LogEvent(VEHICLE_UNLOCKED, eventParams);
		}
		
		/// <summary>
		/// byCoins is tested first, so true for both flags reports "purchased"; only byOffer true
		/// gives "&lt;vehicleName&gt;_special_offer", and neither gives "unknown".
		/// </summary>
		public static void VehiclePurchased(string vehicleName, bool byOffer, bool byCoins)
		{
			var purchaseReason =
				byCoins ? "purchased" :
				byOffer ? $"{vehicleName}_special_offer" :
				"unknown";

			var eventParams = new Dictionary<string, object>()
			{
				{"vehicle_name", vehicleName}, 
				{"reason", purchaseReason}
			};
			
			LogEvent(VEHICLE_PURCHASED, eventParams);
		}

		public static void GameoverDoublecoinsWatched(int coinsAmount, int distanceReached, string levelId)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"coins_amount", coinsAmount},
				{"distance_reached", distanceReached},
				{"level_id", levelId}
			};
			LogEvent(GAMEOVER_DOUBLECOINS_WATCHED, eventParams);
		}
		
		public static void GameoverRecordShared(int distanceReached, string levelId)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"distance_reached", distanceReached},
				{"level_id", levelId}
			};
			
			LogEvent(GAMEOVER_RECORD_SHARED, eventParams);
		}

		/// <summary>
		/// Unlike the tutorial events, the attempt number is read for the levelId passed in. The
		/// reason starts as "unknown" and stays so for any state other than the three handled
		/// cases.
		/// </summary>
		public static void GameoverAttempt(int distanceReached, string levelId, bool isNewRecord, GameplayStateController.GameState reason, int ticketsCollected, int coinsCollected, int trickCoins, int coinBagsCollected)
		{
			var attemptNumber = GamePreferences.GetLevelStartedAttemptNumber(levelId);

			var gameoverReason = "unknown";
			switch (reason)
			{
				case GameplayStateController.GameState.OUT_OF_FUEL:
					gameoverReason = "out_of_fuel";
					break;
				
				// HEAD_FLIP and DRIVER_DOWN fall through to the same label, so both report
				// "driver_down".
				case GameplayStateController.GameState.HEAD_FLIP:
				case GameplayStateController.GameState.DRIVER_DOWN:
					gameoverReason = "driver_down";
					break;
			}
			
			// total_coins_earned is derived, not passed in: coinsCollected 120 plus trickCoins 30
			// sends 150.
			var eventParams = new Dictionary<string, object>()
			{
				{"distance_reached", distanceReached},
				{"level_id", levelId},
				{"is_new_record", isNewRecord},
				{"reason", gameoverReason},
				{"attempt_number", attemptNumber},
				{"tickets_collected", ticketsCollected},
				{"coins_collected", coinsCollected},
				{"trick_coins", trickCoins},
				{"total_coins_earned", coinsCollected + trickCoins},
				{"coin_bags_collected", coinBagsCollected}
			};
			
			LogEvent(GAMEOVER_ATTEMPT, eventParams);
		}
		
		public static void ShopSpecialofferPurchased(string specialOfferName)
		{
			var eventParams = new Dictionary<string, object>() {{"special_offer_name", specialOfferName}};
			LogEvent(SHOP_SPECIALOFFER_PURCHASED, eventParams);
		}
		
		/// <summary>
		/// Both ownership flags are sent as given, so a caller can report an offer bought for a
		/// vehicle the player already had.
		/// </summary>
		public static void ShopSpecialoffervehiclePurchased(string specialOfferName, bool isVehicleAlreadyUnlocked, bool isVehicleAlreadyPurchased)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"special_offer_name", specialOfferName}, 
				{"is_vehicle_already_unlocked", isVehicleAlreadyUnlocked},
				{"is_vehicle_already_purchased", isVehicleAlreadyPurchased}
			};
			
			LogEvent(SHOP_SPECIALOFFERVEHICLE_PURCHASED, eventParams);
		}
		
		public static void ShopVipofferShown(string location)
		{
			var eventParams = new Dictionary<string, object>() {{"location", location}};
			LogEvent(SHOP_VIPOFFER_SHOWN, eventParams);
		}
		
		public static void ShopVipofferPurchasepressed()
		{
			LogEvent(SHOP_VIPOFFER_PURCHASEPRESSED);
		}
		
		public static void ShopVipofferPurchased()
		{
			LogEvent(SHOP_VIPOFFER_PURCHASED);
		}
		
		/// <summary>
		/// The six economics methods share the same reason and amount parameters and differ only in
		/// event name; the amount is sent as given, with no sign change between gained and spent.
		/// </summary>
		public static void EconomicsMissinggemsPurchased(string reason, int amount)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"reason", reason}, 
				{"amount", amount}
			};
			
			LogEvent(ECONOMICS_MISSINGGEMS_PURCHASED, eventParams);
		}
		
		public static void EconomicsMissingcoinsPurchased(string reason, int amount)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"reason", reason}, 
				{"amount", amount}
			};
			
			LogEvent(ECONOMICS_MISSINGCOINS_PURCHASED, eventParams);
		}
		
		public static void EconomicsCoinsGained(string reason, int amount)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"reason", reason}, 
				{"amount", amount}
			};
			
			LogEvent(ECONOMICS_COINS_GAINED, eventParams);
		}
		
		public static void EconomicsCoinsSpent(string reason, int amount)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"reason", reason}, 
				{"amount", amount}
			};
			
			LogEvent(ECONOMICS_COINS_SPENT, eventParams);
		}
		
		public static void EconomicsGemsGained(string reason, int amount)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"reason", reason}, 
				{"amount", amount}
			};
			
			LogEvent(ECONOMICS_GEMS_GAINED, eventParams);
		}
		
		public static void EconomicsGemsSpent(string reason, int amount)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"reason", reason}, 
				{"amount", amount}
			};
			
			LogEvent(ECONOMICS_GEMS_SPENT, eventParams);
		}
		
		/// <summary>
		/// The chest type string is sent under the key "type", as in ChestsTicketchestPurchased.
		/// </summary>
		public static void ShopChestPurchased(string chestType)
		{
			var eventParams = new Dictionary<string, object>() {{"type", chestType}};
			LogEvent(SHOP_CHEST_PURCHASED, eventParams);
		}
		
		public static void ShopFreechestClaimed()
		{
			LogEvent(SHOP_FREECHEST_CLAIMED);
		}

		public static void ShopDailyvipchestClaimed()
		{
			LogEvent(SHOP_DAILYVIPCHEST_CLAIMED);
		}
		
		public static void ChestsTicketchestPurchased(string chestType)
		{
			var eventParams = new Dictionary<string, object>() {{"type", chestType}};
			LogEvent(CHESTS_TICKETCHEST_PURCHASED, eventParams);
		}

		/// <summary>
		/// Flags are checked in the order gems, ad, VIP, and the first true one sets the reason:
		/// false, true, true reports "watched_ad"; all false reports "unknown".
		/// </summary>
		public static void DoubleTicketsTimeAdded(int amount, bool purchasedForGems, bool watchedAd, bool vipPressed)
		{
			var reason = "unknown";

			if (purchasedForGems)
			{
				reason = "purchased_for_gems";
			} else if (watchedAd)
			{
				reason = "watched_ad";
			} else if (vipPressed)
			{
				reason = "vip_subscription";
			}

			var eventParams = new Dictionary<string, object>()
			{
				{"reason", reason},
				{"amount", amount}
			};
			
			LogEvent(DOUBLETICKETS_TIME_ADDED, eventParams);
		}
		
		/// <summary>
		/// The watched, opened and canceled variants send identical parameters, so the three can be
		/// compared for the same coins, distance and level.
		/// </summary>
		public static void RewardedvideoGameoverDoublecoinsWatched(int coinsAmount, int distanceReached, string levelId)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"coins_amount", coinsAmount},
				{"distance_reached", distanceReached},
				{"level_id", levelId}
			};
			
			LogEvent(REWARDEDVIDEO_GAMEOVER_DOUBLECOINS_WATCHED, eventParams);
		}
		
		public static void RewardedvideoGameoverDoublecoinsOpened(int coinsAmount, int distanceReached, string levelId)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"coins_amount", coinsAmount},
				{"distance_reached", distanceReached},
				{"level_id", levelId}
			};
			
			LogEvent(REWARDEDVIDEO_GAMEOVER_DOUBLECOINS_OPENED, eventParams);
		}
		
		public static void RewardedvideoGameoverDoublecoinsCanceled(int coinsAmount, int distanceReached, string levelId)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"coins_amount", coinsAmount},
				{"distance_reached", distanceReached},
				{"level_id", levelId}
			};
			
			LogEvent(REWARDEDVIDEO_GAMEOVER_DOUBLECOINS_CANCELED, eventParams);
		}
		
		/// <summary>
		/// Both minute counts are sent as passed; the opened and canceled variants below use the
		/// same pair.
		/// </summary>
		public static void RewardedvideoDoubleticketsTimeWatched(int totalMinutesDoubled, int sessionMinutesDoubled)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"total_minutes_doubled", totalMinutesDoubled},
				{"session_minutes_doubled", sessionMinutesDoubled}
			};
			
			LogEvent(REWARDEDVIDEO_DOUBLETICKETS_TIME_WATCHED, eventParams);
		}
		
		public static void RewardedvideoDoubleticketsTimeOpened(int totalMinutesDoubled, int sessionMinutesDoubled)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"total_minutes_doubled", totalMinutesDoubled},
				{"session_minutes_doubled", sessionMinutesDoubled}
			};
			
			LogEvent(REWARDEDVIDEO_DOUBLETICKETS_TIME_OPENED, eventParams);
		}
		
		public static void RewardedvideoDoubleticketsTimeCanceled(int totalMinutesDoubled, int sessionMinutesDoubled)
		{
			var eventParams = new Dictionary<string, object>()
			{
				{"total_minutes_doubled", totalMinutesDoubled},
				{"session_minutes_doubled", sessionMinutesDoubled}
			};
			
			LogEvent(REWARDEDVIDEO_DOUBLETICKETS_TIME_CANCELED, eventParams);
		}
		
		/// <summary>
		/// The three free-gift video events differ only in name and each carries just the location
		/// string.
		/// </summary>
		public static void RewardedvideoChestsFreegiftWatched(string location)
		{
			var eventParams = new Dictionary<string, object>() {{"location", location}};
			LogEvent(REWARDEDVIDEO_CHESTS_FREEGIFT_WATCHED, eventParams);
		}
		
		public static void RewardedvideoChestsFreegiftOpened(string location)
		{
			var eventParams = new Dictionary<string, object>() {{"location", location}};
			LogEvent(REWARDEDVIDEO_CHESTS_FREEGIFT_OPENED, eventParams);
		}
		
		public static void RewardedvideoChestsFreegiftCanceled(string location)
		{
			var eventParams = new Dictionary<string, object>() {{"location", location}};
			LogEvent(REWARDEDVIDEO_CHESTS_FREEGIFT_CANCELED, eventParams);
		}

		public static void InterstitialGameoverShown()
		{
			LogEvent(INTERSTITIAL_GAMEOVER_SHOWN);
		}

		/// <summary>
		/// Depends on Initialize having run, since both shared fields are used without a null
		/// check. The purchase is recorded in the user data first, so the next property refresh
		/// counts it. Each list entry is logged as its own revenue with quantity 1 and the USD
		/// price looked up for that item, so a duplicate entry is logged twice; an empty list
		/// records nothing as revenue.
		/// </summary>
		public static void RegisterPurchase(IList<EIAPItem> buyedIAPs)
		{
			_analyticsUserData.RegisterPurchase(buyedIAPs);
			
			foreach (var iap in buyedIAPs)
			{
				_amplitude.logRevenue(iap.GetKey(), 1, MonoSingleton<ScriptableObjects.ScriptableObjectHolder>.Instance.AnalyticsIAPUsdPrices.GetPrice(iap));
			}
		}

		/// <summary>
		/// eventParams may be null for events without parameters; Amplitude and Facebook receive it
		/// as is, and the console line then shows empty brackets.
		/// </summary>
		private static void LogEvent(string logEvent, Dictionary<string, object> eventParams = null)
		{
			if (_amplitude != null)
			{
				// User properties are refreshed just before the event is logged, so the event is
				// sent with current balances, rank and ad counts.
				UpdateUserProperties();
				_amplitude.logEvent(logEvent, eventParams);
			}

			// Facebook sending does not depend on Amplitude, so events reach Facebook even before
			// Initialize.
			if (Facebook.Unity.FB.IsInitialized)
			{
				FacebookManager.instance.LogFacebookEvent(logEvent, eventParams);
			}
			
			// Builds the console text, for example {"amount", 5} becomes "[ amount=5 ]" and null
			// becomes "[ ]".
			var paramsString = new StringBuilder("[ ");
			if (eventParams != null)
			{
				foreach (var key in eventParams.Keys)
				{
					paramsString.Append(key).Append("=").Append(eventParams[key]).Append(" ");
				}
			}

			paramsString.Append("]");
			Debug.Log($"AmplitudeTracker send event \"{logEvent}\" with params {paramsString}");
		}

		/// <summary>
		/// Called only from Initialize. Several values here come straight from GamePreferences,
		/// while UpdateUserProperties reads their counterparts through AnalyticsUserData.
		/// </summary>
		private static void AddUserProperties()
		{
			// Every property is set, not added, so a later launch replaces the stored values
			// instead of adding to them.
			_amplitude.setUserProperty("user_id", GamePreferences.Instance.GetCurrentUserId());
			_amplitude.setUserProperty("user_day_playing", _analyticsUserData.GetUserDayPlaying());
			_amplitude.setUserProperty("user_traffic_source", _analyticsUserData.GetUserTrafficSource());
			_amplitude.setUserProperty("user_session_total", _analyticsUserData.GetUserSessionTotal());
			_amplitude.setUserProperty("user_session_today", _analyticsUserData.GetUserSessionToday());
			_amplitude.setUserProperty("user_rank", _analyticsUserData.GetUserRankNumber());
			_amplitude.setUserProperty("user_rank_position", _analyticsUserData.GetUserRankPosition());
			_amplitude.setUserProperty("user_total_minutes_played", _analyticsUserData.GetUserTotalMinutesPlayed());
			_amplitude.setUserProperty("user_number_of_purchases", _analyticsUserData.GetUserNumberOfPurchases());
			_amplitude.setUserProperty("user_total_purchase_value", _analyticsUserData.GetUserTotalPurchaseValue());
			_amplitude.setUserProperty("user_total_best", GamePreferences.Instance.GetEveryLevelBest());
			_amplitude.setUserProperty("user_driving_experience", GamePreferences.Instance.GetTotalDistance());
			_amplitude.setUserProperty("user_is_vip", GamePreferences.Instance.UserVip.ToString());
			_amplitude.setUserProperty("user_coin_balance", GamePreferences.Instance.GetCoins());
			_amplitude.setUserProperty("user_gem_balance", GamePreferences.Instance.GetGems());
			_amplitude.setUserProperty("user_ticket_balance", GamePreferences.Instance.GetTickets());
			_amplitude.setUserProperty("user_vehicles_unlocked", _analyticsUserData.GetUserVehiclesPurchased());
			_amplitude.setUserProperty("user_levels_unlocked", _analyticsUserData.GetUserUnlockedLevelsCount());
			// Both session ad counters start at 0; UpdateUserProperties later replaces them with
			// the counts from AdManager.
			_amplitude.setUserProperty("user_session_interstitials_shown", 0);
			_amplitude.setUserProperty("user_session_rewardedvideos_shown", 0);
		}
		
		/// <summary>
		/// Refreshes only the values that change during play; day playing, traffic source and
		/// session counts keep the values AddUserProperties sent. It runs before every Amplitude
		/// event and reads AdManager.Instance each time.
		/// </summary>
		private static void UpdateUserProperties()
		{
			_amplitude.setUserProperty("user_id", GamePreferences.Instance.GetCurrentUserId());
			_amplitude.setUserProperty("user_rank", _analyticsUserData.GetUserRankNumber());
			_amplitude.setUserProperty("user_rank_position", _analyticsUserData.GetUserRankPosition());
			_amplitude.setUserProperty("user_total_best", _analyticsUserData.GetUserTotalBest());
			_amplitude.setUserProperty("user_driving_experience", _analyticsUserData.GetUserDrivingExperience());
			_amplitude.setUserProperty("user_total_minutes_played", _analyticsUserData.GetUserTotalMinutesPlayed());
			// The bool is sent as its string form, "True" or "False".
			_amplitude.setUserProperty("user_is_vip", _analyticsUserData.GetUserIsVip().ToString());
			_amplitude.setUserProperty("user_number_of_purchases", _analyticsUserData.GetUserNumberOfPurchases());
			_amplitude.setUserProperty("user_total_purchase_value", _analyticsUserData.GetUserTotalPurchaseValue());
			_amplitude.setUserProperty("user_coin_balance", _analyticsUserData.GetUserCoinBalance());
			_amplitude.setUserProperty("user_gem_balance", _analyticsUserData.GetUserGemBalance());
			_amplitude.setUserProperty("user_ticket_balance", _analyticsUserData.GetUserTicketBalance());
			_amplitude.setUserProperty("user_vehicles_unlocked", _analyticsUserData.GetUserVehiclesPurchased());
			_amplitude.setUserProperty("user_levels_unlocked", _analyticsUserData.GetUserUnlockedLevelsCount());
			_amplitude.setUserProperty("user_session_interstitials_shown", AdManager.Instance.InterstitialShowCount);
			_amplitude.setUserProperty("user_session_rewardedvideos_shown", AdManager.Instance.RewardVideoShowCount);
		}
	}
}
