/*
 * Row view for the overall rank leaderboard: after the shared fields it shows the localized rank
 * name, or blank text for placeholder rows whose position is not positive.
 */
using ZaldeTra.Localization;
using ZaldeTra.Localization.Supporting.TMPro;
using Transport.Messages.Responses.Leaderboards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RankLeaderboardDisplay : LeaderboardDisplay
{
    #region Variables

    [Header("Rank Leaderboard Specific")]
    [Space]
    [SerializeField]
    private TextMeshProUGUI rankNameTextField;

    #endregion Variables

    #region Methods

    public void ScrollCellContent(LeaderboardResponseItemMessage msg)
    {
        SetGeneralFields(msg);

        if(msg.Position > 0)
        {
            rankNameTextField.text = ((ERank)msg.Rank).GetLocalizedName();
        }
        else
        {
            // Cleared so a reused row drops its earlier rank name.
            rankNameTextField.text = string.Empty;
        }
    }

    #endregion Methods
}
