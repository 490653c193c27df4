/*
 * Leaderboard window for one level. OpenByLevel stores the level and, for an unlocked level, asks
 * the leaderboard service for the player's rank there; a locked level opens straight away with the
 * Newbie rank. Opening then shows the rank, title, background and level scores, and requests up to
 * 500 entries for the current tab and vehicle filter.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Services.LeaderBoards;
using ZaldeTra.Localization;
using ZaldeTra.Localization.Supporting.UGUI;
using ZaldeTra.Localization.Supporting.TMPro;

public class LevelLeaderboardWindow : BaseLeaderboardWindow
{
    [SerializeField]
    private TextMeshProUGUI _titleTextField;
    [SerializeField]
    private Image _backgroundImageField;
    [SerializeField]
    private Button _vehicleFilterButton;
    [SerializeField]
    private UILocalization _vehicleFilterLocalization;
    [SerializeField]
    private VehicleFilterDialog _vehicleFilterDialog;

    private ELevel _level;
    private bool _isLevelUnlocked;
    /// <summary>
    /// Null means all vehicles; it is not reset when the window opens again, so a chosen filter
    /// carries over.
    /// </summary>
    private EVehicleType? _vehicleFilterValue;

    protected override void Awake()
    {
        base.Awake();

        _vehicleFilterButton.onClick.AddListener(OnVehicleFilterButtonClick);
    }

    private void OnVehicleFilterButtonClick()
    {
        _vehicleFilterDialog.Show(type =>
            {
                _vehicleFilterValue = type;
                if(!type.HasValue)
                {
                    _vehicleFilterLocalization.Key = "lb_btn_all_vehicles";
                }
                else
                {
                    _vehicleFilterLocalization.Key = $"vehicle_name_{type.Value.ToString()}";
                }

                // Every choice, including picking all vehicles again, refreshes the list.
                OnFilterChanges();
            }   
        );
    }

    public void OpenByLevel(ELevel level, bool isLevelUnlocked)
    {
        // Does nothing when the player is not signed in, so no window opens and no rank request is
        // made.
        if (!Services.Authorization.AuthorizationService.Instance.Authenticated)
        {
            return;
        }

        // Stored before the rank request because DisplayData and RefreshList read _level later.
        _level = level;
        _isLevelUnlocked = isLevelUnlocked;

        if (_isLevelUnlocked)
        {
            LeaderBoardsService.Instance.GetLevelRank(level, OpenWithRank);
        }
        else
        {
            OpenWithRank(ERank.Newbie);
        }
    }

    private void OpenWithRank(ERank rank)
    {
        // Open first resets the tab to Global, so the list that DisplayData requests uses that
        // tab.
        Open();
        DisplayData(rank);
    }

    public override void DisplayData(ERank rank)
    {
        base.DisplayData(rank);

        _titleTextField.text = _level.GetLocalizedName();
        _backgroundImageField.sprite = DataController.Instance.LoadLevelBackground(_level);

        SetScore(GamePreferences.Instance.GetPersonalBestDistance(_level), GamePreferences.Instance.GetDrivingExperienceForLevel(_level));
    }

    protected override void RefreshList()
    {
        LeaderBoardsService.Instance.GetLevelLeaderboard(_level, CurrentTab, _vehicleFilterValue, 0, 500, (msg) =>
        {
            FillScrolList(msg.CurrentUserIndex, msg.Items);
        });
    }
}
