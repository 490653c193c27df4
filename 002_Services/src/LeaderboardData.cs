/*
 * Serializable leaderboard row data, with a level variant that also stores a vehicle and a rank
 * variant that adds nothing.
 */
using System;

using UnityEngine;

[Serializable]
public abstract class LeaderboardData
{
    public int Position;
    public int UserId; //for pointing out if this is user or not
    public string Nickname;
    public ERank Rank;
    public long Score;
    public bool Vip;

    public string CountryFlagKey;

    private Sprite _countryFlag;
    public Sprite _CountryFlag
    {
        get
        {
            // The flag is loaded from DataController on first read and cached; a null result is
            // fetched again on the next read.
            if(_countryFlag == default)
            {
                _countryFlag = DataController.Instance.LoadCountryFlag(CountryFlagKey);
            }

            return _countryFlag;
        }
    }

    private Sprite _rankIcon;
    public Sprite _RankIcon
    {
        get
        {
            if(_rankIcon == default)
            {
                // Same lazy cache for the rank icon, keyed by Rank.
                _rankIcon = DataController.Instance.LoadRankIcon(Rank);
            }

            return _rankIcon;
        }
    }
}

[Serializable]
public class LevelLeaderboardData : LeaderboardData
{
    public EVehicleType Vehicle;
}

[Serializable]
public class RankLeaderboardData : LeaderboardData
{

}
