/*
 * Tracks the level's GameState and turns gameplay events into HUD, audio and screen changes. A run
 * waits at WAITING_START until OnGameStarted hides the start screen and switches the music. With
 * no DemoLevelManager, failure events set the cause, end the HUD and go through OnPreGameOver,
 * which captures and saves a share screenshot and shows the screenshot display. In the tutorial,
 * failure events report analytics instead, and OnGameOver shows a tip, or success if the vehicle
 * ended in the pond. Other scripts reach this controller through the static Instance set in Awake.
 */
using System.IO;
using Analytics.Tracker;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class GameplayStateController : MonoBehaviour
{
	public enum GameState
	{
		WAITING_START,
		PLAYING,
		PAUSED,
		DRIVER_DOWN,
		HEAD_FLIP,
		OUT_OF_FUEL,
		GAME_OVER,
		IN_POND
	}

	public static GameplayStateController Instance;

	public GameState gameState;

	public GameplayHudController gameplayHud;

	public GameplayStartScreenController startScreen;

	public DriverDownHUDController driverDown;

	/// <summary>
	/// Set in Start from the object tagged Vehicle, and null until then.
	/// </summary>
	public Transform VehicleTransform_ { get; private set; }

	public GameoverController gameOver;

	[SerializeField]
	private ScreenCaptureHandler.TextureOverlayData[] _overlayTextureData;

	[SerializeField]
	public RawImage _shareScreenshotRawImageField;

	private void Awake()
	{
		// Each time the scene loads, Awake publishes this instance and counts one attempt under
		// the active scene name.
		Instance = this;
		GamePreferences.IncrementLevelStartedAttemptNumber(SceneManager.GetActiveScene().name);
	}

	private void Start()
	{
		gameState = GameState.WAITING_START;
		AudioController.instance.PlayLevelPreloop(LevelSoundEffects.instance.prefaceLoop);
		// The scene needs an object tagged Vehicle: FindGameObjectWithTag returns null otherwise,
		// and reading transform then throws.
		VehicleTransform_ = GameObject.FindGameObjectWithTag("Vehicle").transform;
	}

	public void OnGameStarted()
	{
		gameState = GameState.PLAYING;
		startScreen.HideScreen();
		gameplayHud.OnGameStarted();
		AudioController.instance.PlayGo();
		AudioController.instance.StopLevelPreloop();
		AudioController.instance.PlayLevelMusic(LevelSoundEffects.instance.mainLoop);
	}

	public void OnHeadFlip()
	{
		// Without a DemoLevelManager this is a real run, and the state is set before OnPreGameOver
		// because that method copies gameState into the game-over reason. In the tutorial the
		// state is left unchanged, the failure goes to analytics, and ResetTimeScale is called
		// when slow motion is on.
		if (DemoLevelManager.Instance == null)
		{
			driverDown.OnHeadFlip();
			gameplayHud.OnGameOver();
			gameState = GameState.HEAD_FLIP;
			AudioController.instance.PlayHeadFlip();
			AudioController.instance.PlayNeckCrack();
			OnPreGameOver();
		}
		else
		{
			AnalyticsTracker.TutorialFailedDriverdown(DistanceTracker.DistanceReached);
			AudioController.instance.PlayHeadFlip();
			AudioController.instance.PlayNeckCrack();
			driverDown.OnHeadFlip();
			if (DemoLevelManager.Instance.IsSloMo)
			{
				DemoLevelManager.Instance.ResetTimeScale();
			}
			gameplayHud.OnGameOver();
		}
	}

    public void OnDriverDown()
    {
        if (DemoLevelManager.Instance == null)
        {
            gameplayHud.OnGameOver();
            driverDown.OnDriverDown();
            gameState = GameState.DRIVER_DOWN;
            AudioController.instance.PlayDriverDown();
            AudioController.instance.PlayNeckCrack();
            OnPreGameOver();
        }
        else
        {
            AnalyticsTracker.TutorialFailedDriverdown(DistanceTracker.DistanceReached);
            AudioController.instance.PlayDriverDown();
            AudioController.instance.PlayNeckCrack();
            driverDown.OnDriverDown();
            if (DemoLevelManager.Instance.IsSloMo)
            {
                DemoLevelManager.Instance.ResetTimeScale();
            }
            gameplayHud.OnGameOver();
        }
    }

	public void OnVehicleOutOfFuel()
	{
		// Running out of fuel in the pond goes to VehicleFuelDrainPond and skips analytics and
		// OnPreGameOver.
		if (gameState == GameState.IN_POND)
		{
			VehicleFuelDrainPond();
			return;
		}
		if (DemoLevelManager.Instance == null)
		{
			gameplayHud.OnGameOver();
			driverDown.OnOutOfFuel();
			gameState = GameState.OUT_OF_FUEL;
			AudioController.instance.PlayOutOfFuel();
			OnPreGameOver();
		}
		else
		{
			AnalyticsTracker.TutorialFailedOutoffuel(DistanceTracker.DistanceReached);
			gameState = GameState.OUT_OF_FUEL;
			AudioController.instance.PlayOutOfFuel();
			driverDown.OnOutOfFuel();
			gameplayHud.OnGameOver();
		}
	}

	public void VehicleFuelDrainPond()
	{
		// Setting IN_POND here is what makes OnGameOver show the tutorial success panel instead of
		// a tip.
		gameState = GameState.IN_POND;
		AudioController.instance.PlayOutOfFuel();
		driverDown.OnOutOfFuel();
		gameplayHud.OnGameOver();
		AudioController.instance.PlayGameOverLoop();
	}

	public void OnPaused()
	{
		gameState = GameState.PAUSED;
	}

	public void OnPauseExit()
	{
		// Pause exit ends only non-tutorial runs; in the tutorial it does nothing.
		if (DemoLevelManager.Instance == null)
		{
			gameState = GameState.GAME_OVER;
			gameplayHud.OnGameOver();
			driverDown.OnPauseExit();
			AudioController.instance.OnLevelGameOver();
			OnPreGameOver();
		}
	}

	public void OnGameOver()
	{
		// In the tutorial no game-over screen is shown: an IN_POND state counts as success, and
		// any other state shows a tip.
		if (DemoLevelManager.Instance == null)
		{
			gameState = GameState.GAME_OVER;
			gameOver.ShowGameOverScreen();
			AudioController.instance.OnLevelGameOver();
		}
		else if (gameState != GameState.IN_POND)
		{
			DemoLevelManager.Instance.EnableTip();
		}
		else
		{
			DemoLevelManager.Instance.EnableSuccess();
		}
	}

	private void ApplyGameOverScreenShot(Texture2D texture)
	{
		texture.name = "Death-share-screenshot";
		_shareScreenshotRawImageField.texture = texture;
		SaveTextureAsImage(texture, "screenshot.png");
	}

	/// <summary>
	/// Writes the PNG to persistentDataPath under fileName, so each game over replaces the previous
	/// capture.
	/// </summary>
	private void SaveTextureAsImage(Texture2D texture, string fileName)
	{
		byte[] pngBytes = texture.EncodeToPNG();
		// Create truncates an earlier, larger file.
		FileStream fileStream = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Create);
		BinaryWriter binaryWriter = new BinaryWriter(fileStream);
		binaryWriter.Write(pngBytes);
		fileStream.Close();
	}

	private void CaptureFinalScreenshot(Texture2D texture)
	{
		// Index 0 holds the freshly captured frame placed at the origin, followed by the
		// serialized overlays in order; two serialized overlays give a three-element array.
		ScreenCaptureHandler.TextureOverlayData[] overlays = new ScreenCaptureHandler.TextureOverlayData[this._overlayTextureData.Length + 1];
		overlays[0] = new ScreenCaptureHandler.TextureOverlayData(texture, new Vector2(0f, 0f));
		for (int i = 1; i < overlays.Length; i++)
		{
			overlays[i] = this._overlayTextureData[i - 1];
		}
		MonoSingleton<ScreenCaptureHandler>.Instance.CameraCaptureOverlayedScreenshotAsTexture(MonoSingletonDestructable<ParallaxCamera>.Instance.GetComponent<Camera>(), MonoSingleton<ScreenshotCameraController>.Instance._ScreenshotWidth, MonoSingleton<ScreenshotCameraController>.Instance._ScreenshotHeight, overlays, ApplyGameOverScreenShot, true);
	}

	public void OnPreGameOver()
	{
		// Starts a two-step capture. The screenshot camera's frame goes to CaptureFinalScreenshot,
		// which layers the overlays on a ParallaxCamera capture and hands the result to
		// ApplyGameOverScreenShot for display and saving. gameState must already hold the failure
		// cause, because the next line turns it into the game-over reason.
		MonoSingleton<ScreenCaptureHandler>.Instance.CameraCaptureOverlayedScreenshotAsTexture(MonoSingleton<ScreenshotCameraController>.Instance.ControlledCamera_, MonoSingleton<ScreenshotCameraController>.Instance._ScreenshotWidth, MonoSingleton<ScreenshotCameraController>.Instance._ScreenshotHeight, CaptureFinalScreenshot, true);
		this.gameOver.GameOverReason = this.gameState;
		MonoSingleton<ScreenshotDisplay>.Instance.Display(new ScreenshotDisplay.ScreenshotDisplayData(GameStateManager.Instance.SelectedLevel, DistanceTracker.FormatDistanceText(DistanceTracker.DistanceReached)));
	}
}
