/*
 * Shared base for the leaderboard windows. It shows the player's rank, scores and country, and
 * owns the tab toggles, the top and my-place buttons and a recycled scroll list of rows. Every
 * change of data or filter goes through OnFilterChanges, which empties the list, shows the loading
 * indicator and calls the subclass's RefreshList. The subclasses answer from a service callback
 * with FillScrolList, which fills the list, remembers the player's row and hides the indicator.
 * CurrentTab is the filter state that subclasses read when they request data.
 */
using ZaldeTra.Localization;
using ZaldeTra.Localization.Supporting.TMPro;
using System.Collections.Generic;
using TMPro;
using Transport.Messages.Responses.Leaderboards;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseLeaderboardWindow : Display<ERank>
{
    /// <summary>
    /// Scroll speed shared by the top jump and the my-place jump.
    /// </summary>
    private const float SCROLL_SPEED = 20000f;

    #region Variables

    [SerializeField]
    private Image _rankIconImageField;
    [SerializeField]
    private UILocalization _rankTitleLocalization;
    [SerializeField]
    private TextMeshProUGUI _highscoreTextField;
    [SerializeField]
    private TextMeshProUGUI _drivingExperienceTextField;
    [SerializeField]
    private Image _countryIconImageField;
    [SerializeField]
    private Toggle _globalToggle;
    [SerializeField]
    private Toggle _localToggle;
    [SerializeField]
    private Toggle _friendsToggle;
    [SerializeField]
    private Button _topButton;
    [SerializeField]
    private Button _myPlaceButton;
    [SerializeField]
    private LoadingIndicator _loadingIndicator;
    [SerializeField]
    private LoopVerticalScrollRect _list;

    /// <summary>
    /// Row of the current player in the last filled list; it stays 0 until FillScrolList first
    /// runs, so my-place scrolls to the top until then.
    /// </summary>
    private int _currentUserRowIndex;

    protected ELeaderboardTabType CurrentTab { get; private set; }

    #endregion Variables

    #region Methods

    protected override void Awake()
    {
        base.Awake();

        _topButton.onClick.AddListener(OnTopButtonClick);
        _myPlaceButton.onClick.AddListener(OnMyPlaceButtonClick);
    }

    private void OnMyPlaceButtonClick()
    {
        AudioController.instance.PlayButtonClick();

        _list.SrollToCell(_currentUserRowIndex, SCROLL_SPEED);
    }

    private void OnTopButtonClick()
    {
        AudioController.instance.PlayButtonClick();

        _list.SrollToCell(0, SCROLL_SPEED);
    }

    private void RefreshTabs()
    {

        // Listeners are removed before the isOn values are set, so resetting the toggles doesn't
        // fire OnTabClick, which would play a click and start a second list request; they are
        // added back afterwards.
        _globalToggle.onValueChanged.RemoveAllListeners();
        _localToggle.onValueChanged.RemoveAllListeners();

        CurrentTab = ELeaderboardTabType.Global;
        _globalToggle.isOn = true;
        _localToggle.isOn = false;

        // The friends toggle is optional and is only switched off here; it gets no tab listener.
        if (_friendsToggle != null)
        {
            _friendsToggle.isOn = false;
        }

        _globalToggle.onValueChanged.AddListener((bool b) => OnTabClick(ELeaderboardTabType.Global, b));
        _localToggle.onValueChanged.AddListener((bool b) => OnTabClick(ELeaderboardTabType.Local, b));
    }

    public override void Open()
    {
        base.Open();

        RefreshTabs();
    }

    public override void Close()
    {
        _list.ClearCells();
        base.Close();
    }

    private void OnTabClick(ELeaderboardTabType tab, bool check)
    {
        AudioController.instance.PlayButtonClick();

        // A toggle fires when it is switched off as well as on; only the on event of a tab other
        // than the current one changes the filter, though the click sound plays for both.
        if (check && CurrentTab != tab)
        {
            CurrentTab = tab;

            OnFilterChanges();
        }
    }

    protected void OnFilterChanges()
    {
        // The list is emptied and the loader shown before new data is asked for; the loader stays
        // until the subclass calls FillScrolList.
        _list.ClearCells();

        _loadingIndicator.Show();

        RefreshList();
    }

    protected abstract void RefreshList();

    public override void DisplayData(ERank rank)
    {
        _rankIconImageField.sprite = DataController.Instance.LoadRankIcon(rank);
        _rankTitleLocalization.Key = rank.GetLocalizationKey();
        _countryIconImageField.sprite = DataController.Instance.LoadCountryFlag(GamePreferences.Instance.UserCountry);

        // Each DisplayData call therefore also requests a fresh list for the current tab.
        OnFilterChanges();
    }

    protected void SetScore(int highScore, int totalScore)
    {
        // Both values get the localized meters unit appended, e.g. 1500 becomes "1500" followed by
        // the unit text.
        _highscoreTextField.text = highScore + LocalizationService.Instance.GetTextByKey("unit_meters");
        _drivingExperienceTextField.text = totalScore + LocalizationService.Instance.GetTextByKey("unit_meters");
    }

    protected void FillScrolList(int currentUserRowIndex, List<LeaderboardResponseItemMessage> listItems)
    {
        // Kept for the my-place button, which scrolls to this row.
        _currentUserRowIndex = currentUserRowIndex;
        var finalArray = listItems.ToArray();

        // Items and count are both set before RefillCells, so the rebuild uses the new data.
        _list.objectsToFill = finalArray;
        _list.totalCount = finalArray.Length;

        _list.RefillCells();

        _loadingIndicator.Hide();
    }

    #endregion Methods
}
