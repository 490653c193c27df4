/*
 * Drives one entry on the level-select screen: it picks in-development, locked or unlocked visuals
 * from GamePreferences, fills in the personal-best vehicle icon and distance, and routes taps to
 * the unlock dialog, the garage or the leaderboard. Start runs InitialSetUp, which sets
 * isLevelUnlocked; both button handlers read that flag afterwards. While a level is locked, a
 * coroutine refreshes the cost label against the coin balance. OnPurchaseSuccessfull switches the
 * entry to unlocked, stores the unlock and saves to the cloud. The leaderboard info container is
 * hidden whenever the best score is not positive.
 */
using Analytics.Tracker;
using ZaldeTra.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AdventureLevel : MonoBehaviour
{
    [SerializeField] Image _vehicleIconImageField;
    [SerializeField] TextMeshProUGUI _levelBestScoreTextField;
    [SerializeField] Transform _leaderboardInfoContainer;
    [SerializeField] TooltipHint _leaderboardOfflineHint;

    public Image _VehicleIconImageField => _vehicleIconImageField;
    public TextMeshProUGUI _LevelBestScoreTextField => _levelBestScoreTextField;
    public Transform _LeaderboardInfoContainer => _leaderboardInfoContainer;

    public bool isInDevelopment;
    public ELevel level;
    public int unlockCost;
    public TextMeshProUGUI costText;
    public GameObject lockedState;
    public GameObject unlockedState;
    public GameObject inDevelopmentState;

    public LevelUnlockDialog unlockDialog;

    public LevelLeaderboardWindow leaderboard;

    /// <summary>
    /// Set only by InitialSetUp and OnPurchaseSuccessfull, and false until one of them runs;
    /// OnButtonPressed and OnLeaderboardPressed both depend on it.
    /// </summary>
    bool isLevelUnlocked;

    void GetLevelBestScore() {
    }

    /// <summary>
    /// Only Score is used: zero or below hides the leaderboard info, anything positive shows it.
    /// </summary>
    public void PopulateLevelDisplayValues(LevelLeaderboardData levelLeaderboardData) {
        long localBestScore = levelLeaderboardData.Score;

        if (localBestScore <= 0)
        {
            _leaderboardInfoContainer.DeactivateGameObject();

            return;
        }

        if (_leaderboardInfoContainer != null)
        {
            _leaderboardInfoContainer.ActivateGameObject();
        }
    }

    /// <summary>
    /// Same rule as the overload above; InitializeLevelDisplayValues feeds it the stored personal
    /// best distance.
    /// </summary>
    public void PopulateLevelDisplayValues(int score)
    {
        if (score <= 0)
        {
            _leaderboardInfoContainer.DeactivateGameObject();
            return;
        }

        _leaderboardInfoContainer.ActivateGameObject();
    }

    public void InitializeLevelDisplayValues() {
        PopulateLevelDisplayValues(GamePreferences.Instance.GetPersonalBestDistance(level));
    }

    public void Start()
    {
        InitialSetUp();
    }

    public void InitialSetUp()
    {
        // The early return skips the unlock lookup, the icon and the score, so an in-development
        // level keeps isLevelUnlocked false.
        if (isInDevelopment)
        {
            inDevelopmentState.gameObject.SetActive(true);

            if (unlockedState != null)
            {
                unlockedState.gameObject.SetActive(false);
            }

            if (lockedState != null)
            {
                lockedState.gameObject.SetActive(false);
            }

            return;
        }

        // Battlefield counts as unlocked without a stored flag, and its locked and unlocked
        // objects are left as set in the scene.
        if (level == ELevel.Battlefield)
        {
            isLevelUnlocked = true;
        }
        else
        {
            isLevelUnlocked = GamePreferences.Instance.IsLevelUnlocked(level);
            if (isLevelUnlocked)
            {
                unlockedState.gameObject.SetActive(true);
                lockedState.gameObject.SetActive(false);
            }
            else
            {
                lockedState.gameObject.SetActive(true);
                unlockedState.gameObject.SetActive(false);
                // Only a locked level starts the cost refresher, which keeps looping as long as
                // this GameObject stays active.
                StartCoroutine(UpdateCost());
            }
        }

        _vehicleIconImageField.sprite = DataController.Instance.LoadVehicleIcon(GamePreferences.Instance.GetPersonalBestVehicle(level));
        // Written once at setup, e.g. the formatted best distance followed by the localized meters
        // unit.
        _levelBestScoreTextField.text = GamePreferences.Instance.GetPersonalBestDistance(level).FormatToString() + LocalizationService.Instance.GetTextByKey(key: "unit_meters");

        // This hides the container only for a best distance of exactly zero.
        if(GamePreferences.Instance.GetPersonalBestDistance(level) == 0 && _leaderboardInfoContainer != null)
        {
            _leaderboardInfoContainer.DeactivateGameObject();
        }
    }

    public void OnButtonPressed()
    {
        // The in-development check comes first, so such a level opens the development preview
        // whatever its unlock state.
        if (isInDevelopment)
        {
            AudioController.instance.PlayButtonClick();
            unlockDialog.ShowDevelopmentPreview(this.level);
        }
        else
        {

            if (isLevelUnlocked)
            {
                AudioController.instance.PlayButtonClick();

                GameStateManager.Instance.OnShowGarage(this.level);
            }
            else
            {
                AudioController.instance.PlayButtonClick();
                // A locked level opens the preview with its unlockCost instead of going to the
                // garage.
                unlockDialog.ShowPreviewDialog(this, level, unlockCost);
            }
        }
    }

    public void OnLeaderboardPressed() {
        leaderboard.OpenByLevel(this.level,isLevelUnlocked);
    }

    public void OnPurchaseSuccessfull()
    {
		AudioController.instance.PlayPurchaseLevel();
		// The unlock is stored before SaveDataToCloud runs, so the saved data already includes it.
		GamePreferences.Instance.UnlockLevel(this.level);
        isLevelUnlocked = true;
        unlockedState.gameObject.SetActive(true);
        lockedState.gameObject.SetActive(false);
        GamePreferences.Instance.SaveDataToCloud();
        AnalyticsTracker.LevelPurchased(this.level.ToString());
    }

    /// <summary>
    /// Every 0.5 real seconds (unaffected by timeScale) this rewrites the cost and colours it white
    /// when affordable and red otherwise, so a change in coins shows up within half a second.
    /// </summary>
    System.Collections.IEnumerator UpdateCost()
    {
        while (true)
        {
            costText.text = unlockCost.FormatToString();

			if (CoinCounter.instance.CanPurchaseWithCoins(unlockCost))
			{
				costText.color = Color.white;
			}
			else
			{
				costText.color = VariableReferences.redTextColor;
			}
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }
}
