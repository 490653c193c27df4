/*
 * Overall rank leaderboard window. It opens only for a signed-in player and shows the rank stored
 * in GamePreferences with the best and total distances. It requests up to 500 entries for the
 * current tab, optionally limited to VIP players.
 */
using Services.LeaderBoards;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using ZaldeTra.Localization;
using ZaldeTra.Localization.Supporting.TMPro;
using Services.Authorization;

public class RankLeaderboardWindow : BaseLeaderboardWindow
{
    #region Variables

    /// <summary>
    /// Lets Unity load a value serialized under the name _VipOnlyFilterButton.
    /// </summary>
    [FormerlySerializedAs("_VipOnlyFilterButton")]
    [SerializeField]
    private Button _vipOnlyFilterButton;
    [SerializeField]
    private UILocalization _vipOnlyFilterLocalization;

    /// <summary>
    /// Not reset on Open, so the filter persists between openings.
    /// </summary>
    private bool _vipOnly;

    #endregion Variables

    #region Methods

    protected override void Awake()
    {
        base.Awake();

        _vipOnlyFilterButton.onClick.AddListener(OnVipOnlyFilterButtonClick);
    }

    private void OnVipOnlyFilterButtonClick()
    {
        AudioController.instance.PlayButtonClick();

        _vipOnly = !_vipOnly;
        // The label names the other choice: while VIP-only is on it reads all players, otherwise
        // VIP only.
        _vipOnlyFilterLocalization.Key = _vipOnly ? "all_players" : "vip_only";

        OnFilterChanges();
    }

    public override void Open()
    {
        if (!AuthorizationService.Instance.Authenticated)
        {
            return;
        }

        base.Open();

        DisplayData(GamePreferences.Instance.GetLeaderboardUserRank());
    }

    public override void DisplayData(ERank rank)
    {
        base.DisplayData(rank);

        SetScore(GamePreferences.Instance.GetEveryLevelBest(), GamePreferences.Instance.GetTotalDistance());
    }

    protected override void RefreshList()
    {
        LeaderBoardsService.Instance.GetRankLeaderboard(CurrentTab, _vipOnly, 0, 500, (msg) =>
        {
            FillScrolList(msg.CurrentUserIndex, msg.Items);
        });
    }

    #endregion Methods
}
