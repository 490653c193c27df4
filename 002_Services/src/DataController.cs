/*
 * A lazily created singleton, not a MonoBehaviour. Each method builds a Resources path from a
 * fixed folder and the enum's ToString or the country key, then loads the sprite found there.
 * Nothing is cached here, so every call goes to Resources.Load.
 */
using UnityEngine;

/// <summary>
/// Loads icons, flags and backgrounds from Resources by their keys.
/// </summary>
public class DataController
{
    private static DataController _instance;

    public static DataController Instance
    {
        get { return _instance ?? (_instance = new DataController()); }
    }

    public Sprite LoadVehicleIcon(EVehicleType vehicleType)
    {
        return Resources.Load<Sprite>("VehicleIcons/" + vehicleType);
    }

    public Sprite LoadRankIcon(ERank rank)
    {
        return Resources.Load<Sprite>("RankIcons/" + rank);
    }

    public Sprite LoadCountryFlag(string countryKey)
    {
        return Resources.Load<Sprite>("Flags/" + countryKey);
    }

    public Sprite LoadLevelBackground(ELevel level)
    {
        return Resources.Load<Sprite>("LevelBackgrounds/" + level);
    }
}
