/*
 * Gives the rest of the game one place to read and change player progress and settings, backed by
 * two stores. Progress such as currencies, unlocks, vehicle choices, timers and best distances
 * lives in the shared UserState model. SaveDataToCloud saves that model and sends it to the server
 * through CruidService. Device settings, leaderboard rank, GDPR consent and session counters are
 * written straight to SecurePlayerPrefs under the key strings declared below, so they stay on the
 * device and are not part of that model. Initialize must run before Instance is used, but the
 * static session and attempt helpers work without it. Coin and gem changes are reported to
 * analytics as signed deltas.
 */
using System;
using Analytics.Tracker;
using ScriptableObjects;
using SecPlayerPrefs;
using Services.Authorization;
using Services.Cruid;

public class GamePreferences
{
    #region old keys

    public const string DEMO_PLAYED = "DemoPlayed";
    public const string FACEBOOK_STATUS = "facebookstatus";
    public const string FACEBOOK_ID = "facebookid";
    public const string FIRST_TIME_AUTH = "firsttimeauth";

    /// <summary>
    /// COINS and GEMS are the currency tags that TrackEconomicsAnalitics compares against, so
    /// changing either string changes which analytics branch runs.
    /// </summary>
    public static string COINS = "coins";
    public static string GEMS = "gems";
    /// <summary>
    /// These three keys are read and written by the settings and FPS methods below through
    /// SecurePlayerPrefs, so their values stay local to the device.
    /// </summary>
    public static string SOUND_TOGGLE = "sound_toggle";
    public static string MUSIC_TOGGLE = "music_toggle";
    public static string FPS_TOGGLE = "fps_toggle";
    public static string LEVEL_PERSONAL_BEST = "level_personal_best";
    public static string TOTAL_DISTANCE = "total_distance";
    #endregion old keys
    #region new keys
    /// <summary>
    /// These keys are for values kept only in SecurePlayerPrefs. LEVEL_STARTED_ATTEMPT_NUMBER is a
    /// prefix that gets a level name appended to form one key per level.
    /// </summary>
    private const string LEADERBOARD_USER_RANK = "leaderboard_rank";
    private const string LEADERBOARD_USER_POSITION = "leaderboard_position";
    private const string DEVICE_UID = "device_uid";
    private const string GDPR_ACCEPTED = "gdpr_accepted";
    private const string LAST_PLAYED_UNIX_TIMESTAMP = "last_played_unix_timestamp";
    private const string USER_DAY_PLAYING = "user_day_playing";
    private const string USER_SESSION_TOTAL = "user_session_total";
    private const string USER_SESSION_TODAY = "user_session_today";
    private const string USER_NUMBER_OF_PURCHASES = "user_number_of_purchases";
    private const string USER_TOTAL_PURCHASE_VALUE = "user_total_purchase_value";
    private const string LEVEL_STARTED_ATTEMPT_NUMBER = "level_started_attempt_number_";
    #endregion new keys

    /// <summary>
    /// This model holds the cloud-synced progress. Most instance members read or write it; the
    /// settings, device id, leaderboard and GDPR members use SecurePlayerPrefs instead.
    /// </summary>
    private readonly UserState _userState;
    private bool _testMode = false;

    /// <summary>
    /// Test-mode cleanup runs before the state is attached, and setup runs after it.
    /// </summary>
    private GamePreferences(UserState userState, TestModeConfigurator testModeConfigurator)
    {
        CleanPreferencesInTestMode(testModeConfigurator);
        _userState = userState;
        SetupTestMode(testModeConfigurator);
    }

    /// <summary>
    /// Instance is null until Initialize runs, and each Initialize call replaces it with a new
    /// object bound to the given UserState.
    /// </summary>
    public static GamePreferences Instance { get; private set; }

    public static void Initialize(UserState userState, TestModeConfigurator testModeConfigurator)
    {
        Instance = new GamePreferences(userState, testModeConfigurator);
    }

    private void SetupTestMode(TestModeConfigurator testModeConfigurator)
    {
    }

    private static void CleanPreferencesInTestMode(TestModeConfigurator testModeConfigurator)
    {
    }

    /// <summary>
    /// Saves the UserState first, then asks CruidService to send the model to the server. Within
    /// this class only the UserVip setter calls this, so callers that change other progress must
    /// call it themselves for the change to be synced.
    /// </summary>
    public void SaveDataToCloud()
    {
        _userState.Save();
        MonoSingleton<CruidService>.Instance.SendModelToServer();
    }

    public string DeviceUID
    {
        // The first time no id is found, this creates a GUID and saves it at once, so every later
        // read on this device returns the same value. A stored empty string counts as missing and
        // is replaced.
        get
        {
            string deviceUID = SecurePlayerPrefs.GetString(DEVICE_UID);
            if (string.IsNullOrEmpty(deviceUID))
            {
                deviceUID = Guid.NewGuid().ToString();
                SecurePlayerPrefs.SetString(DEVICE_UID, deviceUID);
                SecurePlayerPrefs.Save();
            }
            return deviceUID;
        }
    }

    #region Country

    public string UserCountry
    {
        get { return _userState.Country; }
    }
    #endregion Country

    #region Vip

    public bool UserVip
    {
        get
        {
            return _userState.IsVip;
        }
        // Both branches pass the current VipSettings to UserState, and disabling also refreshes
        // cosmetics through PlayerCustomizations. Either way the change is pushed to the server
        // right away, which no other setter here does.
        set
        {
            if (value)
            {
                _userState.EnableVip(MonoSingleton<ScriptableObjectHolder>.Instance.VipSettings);
            }
            else
            {
                _userState.DisableVip(MonoSingleton<ScriptableObjectHolder>.Instance.VipSettings);
                PlayerCustomizations.Instance.RefreshCosmetics();
            }
            
            SaveDataToCloud();
        }
    }

    public DateTime? UserVipDoubleTicketsTime
    {
        get { return _userState.UserTimersState.VipDoubleTicketsTime; }
        set { _userState.UserTimersState.VipDoubleTicketsTime = value; }
    }
    #endregion Vip

    #region Offers

    public DateTime? UserDoubleTicketsTime
    {
        get { return _userState.UserTimersState.DoubleTicketsTime; }
        set { _userState.UserTimersState.DoubleTicketsTime= value; }
    }

    public DateTime? UserFreeChestTime
    {
        get { return _userState.UserTimersState.FreeChestTime; }
        set { _userState.UserTimersState.FreeChestTime = value; }
    }

    public DateTime? UserVipChestTime
    {
        get { return _userState.UserTimersState.VipChestTime; }
        set { _userState.UserTimersState.VipChestTime = value; }
    }

    public DateTime UserSpecialOfferTime
    {
        get
        {
            // Reading starts the timer: when no time is stored, the current UTC time is written
            // and returned, so the first read fixes the offer's start. The value stays in
            // UserState until something saves it.
            if (!_userState.UserTimersState.SpecialOfferTime.HasValue)
            {
                _userState.UserTimersState.SpecialOfferTime = DateTime.UtcNow;
            }
            return _userState.UserTimersState.SpecialOfferTime.Value;
        }

        set { _userState.UserTimersState.SpecialOfferTime = value; }
    }

    public bool IsSpecialOfferPurchased(ESpecialOffer offer)
    {
        return _userState.UserUnlockedState.IsOfferPurchased(offer);
    }

    public void SetSpecialOfferPurchased(ESpecialOffer offer)
    {
        _userState.UserUnlockedState.PurchaseOffer(offer);
    }

    public int GetSpecialOfferIndex(int defaultValue)
    {
        // Returns defaultValue only while no index has been stored. For example, with none stored
        // GetSpecialOfferIndex(2) returns 2, and after SetSpecialOfferIndex(0) it returns 0.
        return _userState.CurrentSpecialOfferIndex ?? defaultValue;
    }

    public void SetSpecialOfferIndex(int index)
    {
        _userState.CurrentSpecialOfferIndex = index;
    }

    #endregion Offers

    #region Levels

    public bool IsLevelUnlocked(ELevel level)
    {
        return _userState.UserUnlockedState.IsLevelUnlocked(level);
    }

    public void UnlockLevel(ELevel level)
    {
        _userState.UserUnlockedState.UnlockLevel(level);
    }

    public int GetUserUnlockedLevelsCount()
    {
        return _userState.UserUnlockedState.GetUserUnlockedLevelsCount();
    }
    #endregion Levels

    #region Paintjobs

    public bool IsVehiclePaintJobUnlocked(EPaintJobType paintJob)
    {
        return _userState.UserUnlockedState.IsVehiclePaintJobUnlocked(paintJob);
    }

    public void UnlockVehiclePaintJob(EPaintJobType paintJob)
    {
        _userState.UserUnlockedState.UnlockVehiclePaintJob(paintJob);
    }

    public void LockVehiclePaintJob(EPaintJobType paintJob)
    {
        _userState.UserUnlockedState.LockVehiclePaintJob(paintJob);
    }

    public EPaintJobType GetSelectedVehiclePaintJob(EVehicleType vehicleType)
    {
        return _userState.VehiclesState.GetSelectedVehiclePaintJob(vehicleType);
    }

    public void SetSelectedVehiclePaintJob(EVehicleType vehicleType, EPaintJobType paintJob)
    {
        _userState.VehiclesState.SetSelectedVehiclePaintJob(vehicleType, paintJob);
    }
    #endregion Paintjobs

    #region Wheels

    public bool IsVehicleWheelUnlocked(EWheelType wheelType)
    {
        return _userState.UserUnlockedState.IsVehicleWheelUnlocked(wheelType);
    }

    public void UnlockVehicleWheel(EWheelType wheelType)
    {
        _userState.UserUnlockedState.UnlockVehicleWheel(wheelType);
    }

    public void LockVehicleWheel(EWheelType wheelType)
    {
        _userState.UserUnlockedState.LockVehicleWheel(wheelType);
    }

    public EWheelType GetSelectedVehicleWheel(EVehicleType vehicleType)
    {
        return _userState.VehiclesState.GetSelectedVehicleWheel(vehicleType);
    }

    public void SetSelectedVehicleWheel(EVehicleType vehicleType, EWheelType wheelType)
    {
        _userState.VehiclesState.SetSelectedVehicleWheel(vehicleType, wheelType);
    }
    #endregion Wheels

    #region Cloths

    /// <summary>
    /// Only costume.CostumeType is used, so costume must not be null.
    /// </summary>
    public bool IsCostumePartUnlocked(PlayerCostumeSetting costume, ECostumePart part)
    {
        return _userState.UserUnlockedState.IsCostumePartUnlocked(costume.CostumeType, part);
    }

    public void SetCostumePartUnlocked(ECostumeType costumeType, ECostumePart part)
    {
        _userState.UserUnlockedState.SetCostumePartUnlocked(costumeType, part);
    }

    public void SetCostumePartLocked(ECostumeType costumeType, ECostumePart part)
    {
        _userState.UserUnlockedState.SetCostumePartLocked(costumeType, part);
    }

    public ECostumeType GetSelectedCostumePart(ECostumePart part)
    {
        return _userState.UserCustomizationState.GetSelectedCostumePart(part);
    }

    public void SetSelectedCostumePart(ECostumeType costumeType, ECostumePart part)
    {
        _userState.UserCustomizationState.SetSelectedCostumePart(costumeType, part);
    }
    #endregion Cloths

    #region Ads

    public bool UserAdsRemoved {
        get { return _userState.AdsRemoved; }
        set { _userState.AdsRemoved = value; }
    }

    #endregion Ads

    #region Gems

    public int GetGems()
    {
        return _userState.Gems;
    }

    /// <summary>
    /// Sets an absolute value and reports the difference. Going from 5 to 12 gems reports 7 gained,
    /// going from 12 to 5 reports 7 spent, and an unchanged value reports nothing.
    /// </summary>
    public void SetGems(int value, string reason)
    {
        var oldValue = GetGems();
        _userState.Gems = value;
        TrackEconomicsAnalitics(GEMS, value - oldValue, reason);
    }

    #endregion Gems

    #region Coins

    /// <summary>
    /// Adds to the balance and reports value itself as the delta, so a negative value is logged as
    /// coins spent.
    /// </summary>
    public void AddCoins(int value, string reason)
    {
        _userState.Coins += value;
        TrackEconomicsAnalitics(COINS, value, reason);
    }

    public int GetCoins()
    {
        return _userState.Coins;
    }

    public void SetCoins(int value, string reason)
    {
        // Uses the same delta rule as SetGems: setting 70 when the balance is 100 reports 30 coins
        // spent with the given reason.
        var oldValue = _userState.Coins;
        _userState.Coins = value;
        TrackEconomicsAnalitics(COINS, value - oldValue, reason);
    }
    #endregion Coins

    #region Tickets

    /// <summary>
    /// Zeroes the ticket count and restamps the time with now when the stored collect time falls in
    /// an earlier year or on an earlier day of the year; with no stored time it only stamps now.
    /// For example, a last collect on day 40 with now on day 41 of the same year resets the count,
    /// and any collect in an earlier year resets it because the Year test alone passes.
    /// </summary>
    private void ResetTicketsByNewDay()
    {
        var lastCollectTicketTime = _userState.UserTimersState.LastCollectTicketsTime;
        if (lastCollectTicketTime != null)
        {
            if (lastCollectTicketTime.Value.Year < DateTime.UtcNow.Year ||
                lastCollectTicketTime.Value.DayOfYear < DateTime.UtcNow.DayOfYear)
            {
                _userState.UserTimersState.LastCollectTicketsTime = DateTime.UtcNow;
                _userState.Tickets = 0;
            }
        }
        else
        {
            _userState.UserTimersState.LastCollectTicketsTime = DateTime.UtcNow;
        }
    }

    public int GetTickets()
    {
        return _userState.Tickets;
    }

    /// <summary>
    /// The daily reset runs before adding, so the first tickets of a new day start from 0;
    /// afterwards now is recorded as the last collect time.
    /// </summary>
    public void AddTickets(int value)
    {
        ResetTicketsByNewDay();

        _userState.Tickets += value;
        _userState.UserTimersState.LastCollectTicketsTime = DateTime.UtcNow;
    }

    /// <summary>
    /// Writes the count directly and skips both the daily reset and the timestamp update.
    /// </summary>
    public void SetTickets(int value)
    {
        _userState.Tickets = value;
    }
    #endregion Tickets

    #region Stake

    public EVehicleType CurrentVehicleType
    {
        get { return _userState.CurrentVehicleType; }
        set { _userState.CurrentVehicleType = value; }
    }
    #endregion Stake

    #region Upgrades

    public int GetUpgradeLevel(EVehicleType vehicleType, EUpgradeType upgradeType)
    {
        return _userState.VehiclesState.GetUpgradeLevel(vehicleType, upgradeType);
    }

    public void SetUpgradeLevel(EVehicleType vehicleType, EUpgradeType upgradeType, int level)
    {
        _userState.VehiclesState.SeUpgradeLevel(vehicleType, upgradeType, level);
    }
    #endregion Upgrates

    #region Vehicles

    public bool IsVehiclePurchased(EVehicleType vehicleType)
    {
        return _userState.VehiclesState.IsVehiclePurchased(vehicleType);
    }

    public void PurchaseVehicle(EVehicleType vehicleType)
    {
        _userState.VehiclesState.PurchaseVehicle(vehicleType);
    }

    public bool IsVehicleUnlocked(EVehicleType vehicleType)
    {
        return _userState.UserUnlockedState.IsVehicleUnlocked(vehicleType);
    }

    public void UnlockVehicle(EVehicleType vehicleType)
    {
        _userState.UserUnlockedState.UnlockVehicle(vehicleType);
    }
    #endregion Vehicles

    #region Best Distance

    public void SetPersonalBest(ELevel level, EVehicleType vehicleType, int distance)
    {
        _userState.BestDistancesState.RegisterDistance(level, vehicleType, distance);
    }

    public int GetPersonalBestDistance(ELevel level, EVehicleType vehicleType)
    {
        return _userState.BestDistancesState.GetBestDistance(level, vehicleType);
    }

    public int GetPersonalBestDistance(ELevel level)
    {
        return _userState.BestDistancesState.GetBestDistance(level);
    }

    public EVehicleType GetPersonalBestVehicle(ELevel level)
    {
        return _userState.BestDistancesState.GetBestVehicle(level);
    }
    #endregion Best Distance

    #region Driving Experience

    public void SetDrivingExperienceForLevel(ELevel level, int dist)
    {
        _userState.DrivingExperienceState.RegisterDistance(level, dist);
    }

    public int GetDrivingExperienceForLevel(ELevel level)
    {
        return _userState.DrivingExperienceState.GetDrivingExperienceForLevel(level);
    }

    /// <summary>
    /// Sums the best distance for each ELevel value. For example, level bests of 120, 0 and 300
    /// give 420.
    /// </summary>
    public int GetEveryLevelBest()
    {
        var result = 0;

        foreach (ELevel level in Enum.GetValues(typeof(ELevel)))
        {
            result += GetPersonalBestDistance(level);
        }

        return result;
    }

    #endregion Driving Experience

    #region Distance

    public int GetTotalDistance()
    {
        return _userState.DrivingExperienceState.GetTotalDistance();
    }
    #endregion Distance

    #region Settings

    /// <summary>
    /// Music and sound default to on when no value is stored, while the FPS toggle below defaults
    /// to off.
    /// </summary>
    public bool GetMusicToggle()
    {
        return SecurePlayerPrefs.GetBool(MUSIC_TOGGLE, true);
    }

    public void SetMusicToggle(bool toggle)
    {
        SecurePlayerPrefs.SetBool(MUSIC_TOGGLE, toggle);
    }

    public bool GetSoundToggle()
    {
        return SecurePlayerPrefs.GetBool(SOUND_TOGGLE, true);
    }

    public void SetSoundToggle(bool toggle)
    {
        SecurePlayerPrefs.SetBool(SOUND_TOGGLE, toggle);
    }
    #endregion Settings

    #region Coin bag collected

    public void SetCoinBagCollected(ELevel level, int distance)
    {
        _userState.CollectedCoinBagState.RegisterCoinBag(level, distance);
    }

    public int GetCoinBagCollected(ELevel level)
    {
        return _userState.CollectedCoinBagState.GetDistance(level);
    }
    #endregion Coin bag collected

    #region FPS Toggle

    public void SetFPSToggle(bool toggle)
    {
        SecurePlayerPrefs.SetBool(FPS_TOGGLE, toggle);
    }

    public bool GetFPSToggle()
    {
        return SecurePlayerPrefs.GetBool(FPS_TOGGLE, false);
    }
    #endregion FPS Toggle

    #region Names

    public string UserName
    {
        get { return _userState.Name; }
        set { _userState.Name = value; }
    }
    #endregion Names

    public bool RateGame
    {
        get { return _userState.RateGame; }
        set { _userState.RateGame = value; }
    }

    #region Chests

    public void SetChestSlot(int index, Chest.ChestMeta meta)
    {
        _userState.PurchasedChestState.RegisterChest(index, meta);
    }

    public Chest.ChestMeta GetChestSlotMeta(int index) 
    {
        return _userState.PurchasedChestState.GetChest(index);
    }
    #endregion Chests

    #region Users

    /// <summary>
    /// Uses the id from AuthorizationService while that service exists and reports an authenticated
    /// session; otherwise it falls back to the id kept in UserState.
    /// </summary>
    public int GetCurrentUserId()
    {
        if (AuthorizationService.Instance != null && AuthorizationService.Instance.Authenticated)
            return AuthorizationService.Instance.UserId;

        return _userState.UserId;
    }
    #endregion Users

    #region Current Game Tracking

    /// <summary>
    /// These static session counters live only in SecurePlayerPrefs, so they work before Initialize
    /// and are not sent by SaveDataToCloud.
    /// </summary>
    public static int GetLastPlayedUnixTimestamp()
    {
        return SecurePlayerPrefs.GetInt(LAST_PLAYED_UNIX_TIMESTAMP);
    }

    public static void SetLastPlayedUnixTimestamp(int timeStamp)
    {
        SecurePlayerPrefs.SetInt(LAST_PLAYED_UNIX_TIMESTAMP, timeStamp);
    }

    public static int GetUserDayPlaying()
    {
        return SecurePlayerPrefs.GetInt(USER_DAY_PLAYING);
    }

    public static void SetUserDayPlaying(int value)
    {
        SecurePlayerPrefs.SetInt(USER_DAY_PLAYING, value);
    }

    public static int GetUserSessionTotal()
    {
        return SecurePlayerPrefs.GetInt(USER_SESSION_TOTAL);
    }

    public static void SetUserSessionTotal(int userSessionTotal)
    {
        SecurePlayerPrefs.SetInt(USER_SESSION_TOTAL, userSessionTotal);
    }

    public static int GetUserSessionToday()
    {
        return SecurePlayerPrefs.GetInt(USER_SESSION_TODAY);
    }

    public static void SetUserSessionToday(int userSessionToday)
    {
        SecurePlayerPrefs.SetInt(USER_SESSION_TODAY, userSessionToday);
    }

    public static int GetUserNumberOfPurchases()
    {
        return SecurePlayerPrefs.GetInt(USER_NUMBER_OF_PURCHASES);
    }

    public static void SetUserNumberOfPurchases(int value)
    {
        SecurePlayerPrefs.SetInt(USER_NUMBER_OF_PURCHASES, value);
    }

    public static float GetUserTotalPurchaseValue()
    {
        return SecurePlayerPrefs.GetFloat(USER_TOTAL_PURCHASE_VALUE);
    }

    public static void SetUserTotalPurchaseValue(float value)
    {
        SecurePlayerPrefs.SetFloat(USER_TOTAL_PURCHASE_VALUE, value);
    }

    /// <summary>
    /// The key is the prefix plus levelName, so each level keeps its own counter;
    /// GameplayStateController passes the active scene name.
    /// </summary>
    public static int GetLevelStartedAttemptNumber(string levelName)
    {
        return SecurePlayerPrefs.GetInt(LEVEL_STARTED_ATTEMPT_NUMBER + levelName);
    }

    public static void IncrementLevelStartedAttemptNumber(string levelName)
    {
        // Reads the count, pre-increments it and writes it back, so a stored 2 becomes 3.
        var value = GetLevelStartedAttemptNumber(levelName);
        SecurePlayerPrefs.SetInt(LEVEL_STARTED_ATTEMPT_NUMBER + levelName, ++value);
    }
    #endregion

    #region Analytics
    /// <summary>
    /// Reports nothing when delta is 0 or reason is null or empty. A positive delta goes to the
    /// gained event and a negative one to the spent event with its sign flipped, so the logged
    /// amount is positive: a coin delta of -30 logs 30 spent. Any currency other than COINS or GEMS
    /// is ignored.
    /// </summary>
    private static void TrackEconomicsAnalitics(string currency, int delta, string reason)
    {
        if (delta != 0 && !string.IsNullOrEmpty(reason))
        {
            if (currency == COINS)
            {
                if (delta > 0)
                {
                    AnalyticsTracker.EconomicsCoinsGained(reason, delta);
                }
                else
                {
                    AnalyticsTracker.EconomicsCoinsSpent(reason, -delta);
                }
            }
            else if (currency == GEMS)
            {
                if (delta > 0)
                {
                    AnalyticsTracker.EconomicsGemsGained(reason, delta);
                }
                else
                {
                    AnalyticsTracker.EconomicsGemsSpent(reason, -delta);
                }
            }
        }
    }
    #endregion

    #region Leaderboard

    public void SaveLeaderboardUserRank(ERank rank, int position)
    {
        // The rank is stored as its integer value and turned back into ERank by a cast when read.
        SecurePlayerPrefs.SetInt(LEADERBOARD_USER_RANK, (int)rank);
        SecurePlayerPrefs.SetInt(LEADERBOARD_USER_POSITION, position);
    }

    public ERank GetLeaderboardUserRank()
    {
        var rankValue = SecurePlayerPrefs.GetInt(LEADERBOARD_USER_RANK);
        // A stored 0 is mapped to Newbie explicitly, and any other integer is cast to ERank as it
        // is.
        if (rankValue == 0)
            return ERank.Newbie;
        return (ERank) rankValue;
    }

    public int GetLeaderboardUserPosition()
    {
        return SecurePlayerPrefs.GetInt(LEADERBOARD_USER_POSITION);
    }
    #endregion Leaderboard

    #region Gdpr

    public bool IsGdprAccepted()
    {
        // Consent is read with no explicit default and is only ever set to true in this class.
        return SecurePlayerPrefs.GetBool(GDPR_ACCEPTED);
    }

    public void AcceptGdpr()
    {
        SecurePlayerPrefs.SetBool(GDPR_ACCEPTED, true);
    }
    #endregion Gdpr
}
