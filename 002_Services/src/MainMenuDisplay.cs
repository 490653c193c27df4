/*
 * Main menu panel opened once authentication succeeds. Start fills the total distance and best
 * distance fields from GamePreferences. Open runs only the first time; it then asks the
 * leaderboard service for the player's rank and position. When that answer arrives, a coroutine
 * fades the start screen's logo out, waits 0.34 s and fills the rank fields, which fades the logo
 * back in. The last shown rank is kept in CurrentRank.
 */
using System.Collections;
using System.Collections.Generic;
using ZaldeTra.Localization;
using ZaldeTra.Localization.Supporting.TMPro;
using ZaldeTra.Localization.Supporting.UGUI;
using TMPro;
using UnityEngine;
using Services.LeaderBoards;
using UnityEngine.UI;
using Services.Authorization;


public class MainMenuDisplay : DisplaySingleton<MainMenuDisplay, MainMenuDisplay.MainMenuDisplayData>
{
    #region Variables

    [SerializeField]
    private TextMeshProUGUI         _rankTitleTextField;
    public TextMeshProUGUI          _RankTitleTextField => _rankTitleTextField;

    [SerializeField]
    private TextMeshProUGUI         _rankTextField;
    public TextMeshProUGUI          _RankTextField => _rankTextField;

    [SerializeField]
    private Image                   _rankIconImageField;
    public Image                    _RankIconImageField => _rankIconImageField;

    [SerializeField]
    private TextMeshProUGUI         _highscoreTextField;
    public TextMeshProUGUI          _HighscoreTextField => _highscoreTextField;

    [SerializeField]
    private TextMeshProUGUI         _drivingExperienceTextField;
    public TextMeshProUGUI          _ScoreTextField => _drivingExperienceTextField;

    public ERank CurrentRank { get; private set; }

    /// <summary>
    /// Set on the first Open; later Open calls return at once and request nothing.
    /// </summary>
    private bool _hasDisplayed;

    private void Start()
    {
        _drivingExperienceTextField.text = GamePreferences.Instance.GetTotalDistance().FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
        _highscoreTextField.text = GamePreferences.Instance.GetEveryLevelBest().FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
    }

    #endregion Variables

    #region Methods

    public override void DisplayData(MainMenuDisplayData displayData)
    {
        // Position 42 is shown as "#42".
        _rankTextField.text = "#" + displayData.Position;

        _rankTitleTextField.text = displayData.Rank.GetLocalizedName();
        _rankIconImageField.sprite = DataController.Instance.LoadRankIcon(displayData.Rank);

        CurrentRank = displayData.Rank;

        // The start screen singleton must exist, since its logo is faded back in here.
        GameSparksConnectionVerificationDisplay.Instance.LogoFadeIn();
    }

    public override void Open()
    {
        if (_hasDisplayed)
        {
            return;
        }

        _hasDisplayed = true;

        base.Open();

        LeaderBoardsService.Instance.GetUserRank((rank, position) => StartCoroutine(animationDelay(rank, position)));
    }

    private IEnumerator animationDelay(ERank rank, int position)
    {
        GameSparksConnectionVerificationDisplay.Instance.LogoFadeOut();
        // Scaled wait that gives the fade-out time to play before the new rank appears.
        yield return new WaitForSeconds(0.34f);

        DisplayData(new MainMenuDisplayData() { Rank = rank, Position = position });
    }

    public struct MainMenuDisplayData
    {
        public ERank Rank { get; set; }

        public int Position { get; set; }
    }

    #endregion Methods
}
