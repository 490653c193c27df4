/*
 * Serializable player record of country flag key, nickname and short code, with constructors that
 * take two or all three values.
 */
using System;

[Serializable]
public class PlayerData
{
    #region Variables

    public string CountryFlagKey;
    public string Nickname;
    public string ShortCode;

    #endregion Variables

    #region Methods

    public PlayerData()
    {
    }

    public PlayerData(string countryFlagKey, string nickname)
    {
        CountryFlagKey = countryFlagKey;
        Nickname = nickname;
    }

    public PlayerData(string countryFlagKey, string nickname, string shortCode)
    {
        CountryFlagKey = countryFlagKey;
        Nickname = nickname;
        ShortCode = shortCode;
    }

    public override string ToString()
    {
        // Prints the flag key and nickname on indented lines; ShortCode is not included.
        return "PlayerData: \n\tCountryFlagKey - " + CountryFlagKey + "\n\tNickname - " + Nickname;
    }

    #endregion Methods
}
