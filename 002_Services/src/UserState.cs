using System;
using Model.User.Parts;
using Model.User.Parts.Base;
using ScriptableObjects;
using SecPlayerPrefs;

/// <summary>
/// The synced user model. Scalars live under their own "us." keys and the rest in parts; all is
/// loaded on creation and saved when set. Any change marks the model for upload until
/// GetModelWasChangedAndReset reports it.
/// </summary>
public class UserState
{
    private const string USER_ID = "us.uid";
    private const string VIP = "us.vip";
    private const string ADS_REMOVED = "us.ar";
    private const string RATE_GAME = "us.rg";
    private const string CURRENT_VEHICLE_TYPE = "us.cvt";
    private const string GEMS = "us.g";
    private const string COINS = "us.c";
    private const string TICKETS = "us.t";
    private const string NAME = "us.n";
    private const string COUNTRY = "us.cn";
    private const string CURRENT_SPECIAL_OFFER_INDEX = "us.soi";

    private readonly IUserStatePart[] _parts;
    private bool _modelChanged;

    private int _userId;
    private bool _vip;
    private bool _adsRemoved;
    private bool _rateGame;
    private EVehicleType _currentVehicleType;
    private int _gems;
    private int _coins;
    private int _tickets;
    private string _name;
    private string _country;
    private int? _currentSpecialOfferIndex;

    public UserState()
    {
        _parts = new IUserStatePart[]
        {
            UserTimersState, UserUnlockedState, VehiclesState, BestDistancesState, CollectedCoinBagState,
            DrivingExperienceState, PurchasedChestState, UserCustomizationState
        };
        foreach (var part in _parts)
        {
            part.Initialize();
        }

        // Read into the fields, so loading neither writes storage nor marks the model changed.
        _userId = SecurePlayerPrefs.GetInt(USER_ID);
        _vip = SecurePlayerPrefs.GetBool(VIP);
        _adsRemoved = SecurePlayerPrefs.GetBool(ADS_REMOVED);
        _rateGame = SecurePlayerPrefs.GetBool(RATE_GAME);
        // A new user drives the Jeep, the starting vehicle.
        _currentVehicleType = (EVehicleType) SecurePlayerPrefs.GetInt(CURRENT_VEHICLE_TYPE, (int) EVehicleType.Jeep);
        _gems = SecurePlayerPrefs.GetInt(GEMS);
        _coins = SecurePlayerPrefs.GetInt(COINS);
        _tickets = SecurePlayerPrefs.GetInt(TICKETS);
        _name = ReadString(NAME);
        _country = ReadString(COUNTRY);
        int index;
        _currentSpecialOfferIndex = int.TryParse(SecurePlayerPrefs.GetString(CURRENT_SPECIAL_OFFER_INDEX), out index) ? index : (int?) null;
    }

    public UserTimersState UserTimersState { get; } = new UserTimersState();
    public UserUnlockedState UserUnlockedState { get; } = new UserUnlockedState();
    public VehiclesState VehiclesState { get; } = new VehiclesState();
    public BestDistancesState BestDistancesState { get; } = new BestDistancesState();
    public CollectedCoinBagState CollectedCoinBagState { get; } = new CollectedCoinBagState();
    public DrivingExperienceState DrivingExperienceState { get; } = new DrivingExperienceState();
    public PurchasedChestState PurchasedChestState { get; } = new PurchasedChestState();
    public UserCustomizationState UserCustomizationState { get; } = new UserCustomizationState();

    public int UserId
    {
        get { return _userId; }
        set { _userId = value; SecurePlayerPrefs.SetInt(USER_ID, value); _modelChanged = true; }
    }

    public bool Vip
    {
        get { return _vip; }
    }

    public bool IsVip
    {
        get { return _vip; }
    }

    public bool AdsRemoved
    {
        get { return _adsRemoved; }
        set { _adsRemoved = value; SecurePlayerPrefs.SetBool(ADS_REMOVED, value); _modelChanged = true; }
    }

    public bool RateGame
    {
        get { return _rateGame; }
        set { _rateGame = value; SecurePlayerPrefs.SetBool(RATE_GAME, value); _modelChanged = true; }
    }

    public EVehicleType CurrentVehicleType
    {
        get { return _currentVehicleType; }
        set { _currentVehicleType = value; SecurePlayerPrefs.SetInt(CURRENT_VEHICLE_TYPE, (int) value); _modelChanged = true; }
    }

    public int Gems
    {
        get { return _gems; }
        set { _gems = value; SecurePlayerPrefs.SetInt(GEMS, value); _modelChanged = true; }
    }

    public int Coins
    {
        get { return _coins; }
        set { _coins = value; SecurePlayerPrefs.SetInt(COINS, value); _modelChanged = true; }
    }

    public int Tickets
    {
        get { return _tickets; }
        set { _tickets = value; SecurePlayerPrefs.SetInt(TICKETS, value); _modelChanged = true; }
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; SecurePlayerPrefs.SetString(NAME, value ?? string.Empty); _modelChanged = true; }
    }

    /// <summary>
    /// Null until known; CruidService asks the server for it then.
    /// </summary>
    public string Country
    {
        get { return _country; }
        set { _country = value; SecurePlayerPrefs.SetString(COUNTRY, value ?? string.Empty); _modelChanged = true; }
    }

    public int? CurrentSpecialOfferIndex
    {
        get { return _currentSpecialOfferIndex; }
        set { _currentSpecialOfferIndex = value; SecurePlayerPrefs.SetString(CURRENT_SPECIAL_OFFER_INDEX, value.ToString()); _modelChanged = true; }
    }

    /// <summary>
    /// Turns VIP on and unlocks the VIP costume's five parts, the VIP paint jobs and wheels.
    /// </summary>
    public void EnableVip(VipPreferences vipSettings)
    {
        DirectUpdateVip(true);
        foreach (ECostumePart part in Enum.GetValues(typeof(ECostumePart)))
        {
            UserUnlockedState.SetCostumePartUnlocked(vipSettings.VipCostume.CostumeType, part);
        }
        foreach (var paintJob in vipSettings.VipPaintJobs)
        {
            UserUnlockedState.UnlockVehiclePaintJob(paintJob._PaintType);
        }
        foreach (var wheel in vipSettings.VipWheels)
        {
            UserUnlockedState.UnlockVehicleWheel(wheel._WheelType);
        }
    }

    /// <summary>
    /// Turns VIP off, locks what EnableVip unlocked and takes off a worn VIP costume part.
    /// </summary>
    public void DisableVip(VipPreferences vipSettings)
    {
        DirectUpdateVip(false);
        foreach (ECostumePart part in Enum.GetValues(typeof(ECostumePart)))
        {
            UserUnlockedState.SetCostumePartLocked(vipSettings.VipCostume.CostumeType, part);
            UserCustomizationState.DeselectVipPart(vipSettings.VipCostume.CostumeType, part);
        }
        foreach (var paintJob in vipSettings.VipPaintJobs)
        {
            UserUnlockedState.LockVehiclePaintJob(paintJob._PaintType);
        }
        foreach (var wheel in vipSettings.VipWheels)
        {
            UserUnlockedState.LockVehicleWheel(wheel._WheelType);
        }
    }

    /// <summary>
    /// Sets the flag alone; the server's unlock sets already hold what VIP gives.
    /// </summary>
    public void DirectUpdateVip(bool vip)
    {
        _vip = vip;
        SecurePlayerPrefs.SetBool(VIP, vip);
        _modelChanged = true;
    }

    public void Save()
    {
        SecurePlayerPrefs.SetInt(USER_ID, _userId);
        SecurePlayerPrefs.SetBool(VIP, _vip);
        SecurePlayerPrefs.SetBool(ADS_REMOVED, _adsRemoved);
        SecurePlayerPrefs.SetBool(RATE_GAME, _rateGame);
        SecurePlayerPrefs.SetInt(CURRENT_VEHICLE_TYPE, (int) _currentVehicleType);
        SecurePlayerPrefs.SetInt(GEMS, _gems);
        SecurePlayerPrefs.SetInt(COINS, _coins);
        SecurePlayerPrefs.SetInt(TICKETS, _tickets);
        SecurePlayerPrefs.SetString(NAME, _name ?? string.Empty);
        SecurePlayerPrefs.SetString(COUNTRY, _country ?? string.Empty);
        SecurePlayerPrefs.SetString(CURRENT_SPECIAL_OFFER_INDEX, _currentSpecialOfferIndex.ToString());
        foreach (var part in _parts)
        {
            part.Persist();
        }
        SecurePlayerPrefs.Save();
    }

    /// <summary>
    /// True when a scalar or a part changed since the last call; the call clears the mark.
    /// </summary>
    public bool GetModelWasChangedAndReset()
    {
        bool changed = _modelChanged;
        foreach (var part in _parts)
        {
            changed |= part.NeedUpdateServerModel;
        }
        ClearChanged();
        return changed;
    }

    /// <summary>
    /// Marks the model for upload again, as after a failed upload.
    /// </summary>
    public void SetDirty()
    {
        _modelChanged = true;
    }

    /// <summary>
    /// Closes a download from the server: everything written is saved and nothing is left to
    /// upload.
    /// </summary>
    public void SetModelValid()
    {
        Save();
        ClearChanged();
    }

    private void ClearChanged()
    {
        _modelChanged = false;
        foreach (var part in _parts)
        {
            part.NeedUpdateServerModel = false;
        }
    }

    private static string ReadString(string key)
    {
        string value = SecurePlayerPrefs.GetString(key);
        return string.IsNullOrEmpty(value) ? null : value;
    }
}
