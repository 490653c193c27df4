/*
 * Row view for level leaderboards: after the shared fields it shows the localized vehicle name
 * when the entry has a vehicle and a positive position.
 */
using TMPro;
using Transport.Messages.Responses.Leaderboards;
using UnityEngine;
using UnityEngine.UI;

public class LevelLeaderboardDisplay : LeaderboardDisplay
{
    #region Variables

    [Header("Level Leaderboard Specific")]
    [Space]
    [SerializeField]
    protected TextMeshProUGUI vehicleNameTextField;

    #endregion Variables

    #region Methods

    public void ScrollCellContent(LeaderboardResponseItemMessage msg)
    {
        SetGeneralFields(msg);

        if(msg.Vehicle != null && msg.Position > 0)
        {
            vehicleNameTextField.text = ((EVehicleType)msg.Vehicle).GetLocalizedVehicleName();
        }
        else
        {
            // Cleared rather than left alone, so a reused row doesn't keep an earlier vehicle
            // name.
            vehicleNameTextField.text = string.Empty;
        }
    }

    #endregion Methods
}
