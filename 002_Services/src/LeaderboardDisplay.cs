/*
 * Base for one leaderboard row. SetGeneralFields writes position, name, country flag, rank icon,
 * score and VIP badge from a response item, or blanks them for a placeholder item whose position
 * is not positive. It then styles the background: the row whose user id matches the signed-in user
 * is highlighted, and other rows get alternating colors from LeaderboardRouter. Subclasses call it
 * before filling their own column.
 */
using ZaldeTra.Localization;
using ZaldeTra.Localization.Supporting.TMPro;
using Transport.Messages.Responses.Leaderboards;
using TMPro;
using UnityEngine;
using Services.Authorization;
using UnityEngine.UI;
using Services.LeaderBoards;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public abstract class LeaderboardDisplay : MonoBehaviour
{
    #region Variables

    [Header("Leaderboard Shared")]
    [Space]
    [SerializeField]
    private TextMeshProUGUI leaderboardPositionTextField;
    [SerializeField]
    private TextMeshProUGUI nicknameTextField;
    [SerializeField]
    private TextMeshProUGUI scoreTextField;
    [SerializeField]
    private Image countryFlagImageField;
    [SerializeField]
    private Image rankIconImageField;
    [SerializeField]
    private Image backgroundImageField;
    [SerializeField]
    protected GameObject vipImage;

    #endregion Variables

    #region Methods

    protected void SetGeneralFields(LeaderboardResponseItemMessage msg)
    {
        // Positions of 0 or below mark a placeholder row and show "..." instead of a number.
        leaderboardPositionTextField.text = msg.Position > 0 ? msg.Position.ToString() : "...";

        if (msg.Position > 0)
        {
            nicknameTextField.text = msg.Name;

            // The placeholder branch disables these images, so a row view reused for a real entry
            // must enable them again.
            if (!countryFlagImageField.enabled)
            {
                countryFlagImageField.enabled = true;
            }

            if (!rankIconImageField.enabled)
            {
                rankIconImageField.enabled = true;
            }

            countryFlagImageField.sprite = DataController.Instance.LoadCountryFlag(msg.Country);
            rankIconImageField.sprite = DataController.Instance.LoadRankIcon((ERank)msg.Rank);
            scoreTextField.text = msg.Score + LocalizationService.Instance.GetTextByKey("unit_meters");
            vipImage.SetActive(msg.Vip);
        }
        else
        {
            nicknameTextField.text = string.Empty;
            countryFlagImageField.enabled = false;
            rankIconImageField.enabled = false;
            scoreTextField.text = string.Empty;
            vipImage.SetActive(false);
        }

        // This check runs for placeholders too, and the locally stored user name replaces the name
        // from the message.
        if (AuthorizationService.Instance.UserId == msg.UserId)
        {
            nicknameTextField.text = GamePreferences.Instance.UserName;
            backgroundImageField.sprite = LeaderboardRouter.Instance._BackgroundHighlight;
            // White leaves the highlight sprite untinted.
            backgroundImageField.color = Color.white;
        }
        else
        {
            backgroundImageField.sprite = LeaderboardRouter.Instance._BackgroundNonHighlight;
            // Odd positions such as 3 take the odd color; even positions and placeholders at 0
            // take the even color.
            backgroundImageField.color = msg.Position % 2 == 1 ? LeaderboardRouter.Instance._BackgroundOddColorField : LeaderboardRouter.Instance._BackgroundEvenColorField;
        }
    }

    #endregion Methods
}
