/*
 * Shows the end-of-run screen and records the run's results. ShowGameOverScreen activates the
 * panel and starts the delayed Show animation. In the same frame it calls PopulateValues, which
 * banks coins and tickets, fills the texts from the static collector and tracker counters, stores
 * best distances and experience, saves to the cloud and logs analytics. Restart and exit ignore
 * input until DelayButtons clears isButtonPressed one real second later. Each then tries the
 * commercial break first. The rewarded-video path credits the run total a second time and doubles
 * the shown counters through the main-thread dispatcher.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Services.TimeServices;

public class GameoverController : MonoBehaviour
{
	public GameplayStateController.GameState GameOverReason { get; set; }
	public int personalBestDistance;

	public TextMeshProUGUI bestDistance;
	public TextMeshProUGUI bestVehicleDistance;
	public TextMeshProUGUI vehicleBestText;
	public TextMeshProUGUI currentDistance;
	public TextMeshProUGUI collectedCoins;
	public TextMeshProUGUI trickBonus;
	public TextMeshProUGUI totalCoins;

	public GameObject newVehicleRecord;
	public GameObject newPersonalRecord;

	public GameObject doubleCoinsButton;
	public GameObject doubledCoins;
	public TooltipHint notLoadedHint;

	public CommercialBreak commercialBreak;
	public float showDelay = 0.5f;

	/// <summary>
	/// Starts true, so restart and exit do nothing until DelayButtons releases them; it is set back
	/// to true once a scene change has been requested, so further taps do nothing.
	/// </summary>
	bool isButtonPressed = true;
	bool LeaderBoardRequestAllowed = true;

	void Start()
	{
		GetComponent<CanvasGroup>().alpha = 0;
		AudioController.instance.PlayGameOverLoop();
	}

	public void ShowGameOverScreen()
	{
		gameObject.SetActive(true);
		// The Show animation waits showDelay unscaled seconds, so a slowed timeScale doesn't
		// stretch it; PopulateValues below has already filled the texts by then.
		StartCoroutine(Delay());
		PopulateValues();
	}

	private void PopulateValues()
	{
		// Credits pickups plus trick bonus, e.g. 120 + 30 = 150, with the scene name in the source
		// label.
		GamePreferences.Instance.AddCoins(CoinCollector.collectedCoins + CoinCollector.trickCoins, "level_finished_" + SceneManager.GetActiveScene().name);
		GamePreferences.Instance.AddTickets(TicketCollector.collectedTickets);
		collectedCoins.text = CoinCollector.collectedCoins.FormatToString();
		trickBonus.text = CoinCollector.trickCoins.FormatToString();
		totalCoins.text = (CoinCollector.collectedCoins + CoinCollector.trickCoins).FormatToString();

		VehicleUpgradeManager vehicle = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleUpgradeManager>();
		vehicleBestText.text = LocalizationService.Instance.GetTextByKey("vehicle_name_"+ vehicle.VehicleType.ToString().ToLowerInvariant()) + " " + LocalizationService.Instance.GetTextByKey("sub_best");

		personalBestDistance = GamePreferences.Instance.GetPersonalBestDistance(GameStateManager.Instance.SelectedLevel);
		// Only a strictly longer run replaces the level best; on a tie the stored value is shown
		// and no record badge appears.
		if (personalBestDistance < DistanceTracker.DistanceReached)
		{
			bestDistance.text = DistanceTracker.DistanceReached.FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
			newPersonalRecord.SetActive(true);
			GamePreferences.Instance.SetPersonalBest(GameStateManager.Instance.SelectedLevel, vehicle.VehicleType, DistanceTracker.DistanceReached);
		}
		else
		{
			bestDistance.text = personalBestDistance.FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
		}

		// Whether this is a vehicle record comes from NewRecordDistance; on a record the distance
		// is stored with the same SetPersonalBest call as above.
		if (NewRecordDistance.isNewRecord)
		{
			bestVehicleDistance.text = DistanceTracker.DistanceReached.FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
			newVehicleRecord.SetActive(true);
			GamePreferences.Instance.SetPersonalBest(GameStateManager.Instance.SelectedLevel, vehicle.VehicleType, DistanceTracker.DistanceReached);

		}
		else
		{
			bestVehicleDistance.text = NewRecordDistance.vehicleBestDistance.FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
		}
		currentDistance.text = DistanceTracker.DistanceReached.FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
		GamePreferences.Instance.SetDrivingExperienceForLevel(GameStateManager.Instance.SelectedLevel, DistanceTracker.DistanceReached);
		// Runs after every preference write above, so the cloud save includes this run.
		GamePreferences.Instance.SaveDataToCloud();
		Analytics.Tracker.AnalyticsTracker.GameoverAttempt(DistanceTracker.DistanceReached, SceneManager.GetActiveScene().name, NewRecordDistance.isNewRecord, GameOverReason, TicketCollector.collectedTickets, CoinCollector.collectedCoins, CoinCollector.trickCoins, CoinCollector.collectedCoinBagsCount);
		// Keeps restart and exit locked for one real second after the results appear.
		StartCoroutine(DelayButtons());
	}

	IEnumerator Delay()
	{
		yield return new WaitForSecondsRealtime(showDelay);
		GetComponent<Animator>().Play("Show");
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraFollower>().StopSlowdown();
	}

	public void OnSharePressed()
	{
		AudioController.instance.PlayButtonClick();
		NativeShare.ShareFile(Application.persistentDataPath + "/screenshot.png",string.Empty);
		Analytics.Tracker.AnalyticsTracker.GameoverRecordShared(DistanceTracker.DistanceReached, SceneManager.GetActiveScene().name);
		print("Should share");
	}

	public void OnWatchVideoAdPressed()
	{
		AudioController.instance.PlayButtonClick();
		if (AdManager.Instance.IsRewardedVideoLoaded(EAdsPlacement.GameOver))
		{
			notLoadedHint.Hide();
			// Captured before the ad opens, so all three analytics events report the pre-doubling
			// amounts.
			int addCoins = CoinCollector.collectedCoins + CoinCollector.trickCoins;
			int distance = DistanceTracker.DistanceReached;
			string levelId = SceneManager.GetActiveScene().name;
			Analytics.Tracker.AnalyticsTracker.RewardedvideoGameoverDoublecoinsOpened(addCoins, distance, levelId);
			AdManager.Instance.ShowRewardedVideoAd(EAdsPlacement.GameOver, (bool watched) =>
			{
				if (watched)
				{
					Analytics.Tracker.AnalyticsTracker.RewardedvideoGameoverDoublecoinsWatched(addCoins, distance, levelId);
					// The reward is queued onto the main thread instead of being applied inside
					// the ad callback.
					UnityMainThreadDispatcher.Instance().Enqueue(DelayVideoResult());
				}
				else
                {
					Analytics.Tracker.AnalyticsTracker.RewardedvideoGameoverDoublecoinsCanceled(addCoins, distance, levelId);

				}
			});
		}
		else
        {
			notLoadedHint.Show();
        }
	}

	IEnumerator DelayVideoResult()
	{
		// Adds the run total once more, e.g. 150 already credited plus 150 gives 300. The counters
		// are then doubled so the texts show 300. The button is hidden so this runs once.
		int addCoins = CoinCollector.collectedCoins + CoinCollector.trickCoins;
		GamePreferences.Instance.AddCoins(addCoins, "double_coins_ads");
		Analytics.Tracker.AnalyticsTracker.GameoverDoublecoinsWatched(addCoins, DistanceTracker.DistanceReached, SceneManager.GetActiveScene().name);

		CoinCollector.collectedCoins *= 2;
		CoinCollector.trickCoins *= 2;

		collectedCoins.text = CoinCollector.collectedCoins.FormatToString();
		trickBonus.text = CoinCollector.trickCoins.FormatToString();
		totalCoins.text = (CoinCollector.collectedCoins + CoinCollector.trickCoins).FormatToString();

		doubleCoinsButton.gameObject.SetActive(false);
		doubledCoins.SetActive(true);
		// Starts the commercial break timer after a rewarded video has been watched.
		MonoSingleton<CommercialBreakTimer>.Instance.StartTimer();
		yield return new WaitForSecondsRealtime(0.1f);
		AudioController.instance.PlayPurchaseLevel();
		yield return null;
	}

	public void OnRestartPressed()
	{
		if(isButtonPressed == true)
		{
			return;
		}

		AudioController.instance.PlayButtonClick();
		// When a commercial break is shown, nothing else happens and isButtonPressed stays false,
		// so the player can press again afterwards.
		if(commercialBreak.Show() == true)
		{
			return;
		}

		print("skipped on restart");

		// Restores time scale 1 and a 0.02 s fixed step before restarting, so the next run starts
		// at normal speed.
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
		GameStateManager.Instance.RestartLevel();
		isButtonPressed = true;

	}

	public void OnExitPressed()
	{
		if (isButtonPressed == true)
		{
			return;
		}

		AudioController.instance.PlayButtonClick();
		if (commercialBreak.Show() == true)
		{
			return;
		}
		print("skipped on exit");
		// Same reset as on restart, here before returning to the garage.
		Time.timeScale = 1f;
		Time.fixedDeltaTime = 0.02f;
		GameStateManager.Instance.OnExitToGarage();
		isButtonPressed = true;
	}

	IEnumerator DelayButtons()
	{
		// Set first so the buttons stay locked even if an earlier lock had already cleared.
		isButtonPressed = true;
		yield return new WaitForSecondsRealtime(1f);
		isButtonPressed = false;
	}

}
