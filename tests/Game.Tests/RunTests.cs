using System.Collections.Generic;
using System.IO;
using System.Linq;
using Analytics.Tracker;
using Cinemachine;
using QuickTerrain2D;
using Services.Cruid;
using Services.NetworkLayer;
using Services.TimeServices;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Sample = CustomTerrainGenerationRule.NoiseSample;
using State = GameplayStateController.GameState;

namespace Game.Tests
{
    /// <summary>A run (17), game over (18), driving (19), tutorial (20), terrain (23), commercial break (26).</summary>
    public class RunTests : GameTest
    {
        private readonly UserState _user;
        private readonly CruidService _cruid;
        private GameplayStateController _state;
        private GameoverController _over;
        private DriverDownHUDController _down;
        private GameObject _vehicle;
        private CoinCollector _coins;
        private CameraFollower _follower;
        private CameraZoom _zoom;

        public RunTests()
        {
            _user = NewUserState();
            var audio = Add<AudioController>();
            Set(audio, "_soundSource", audio.gameObject.AddComponent<AudioSource>());
            Set(audio, "_musicSource", audio.gameObject.AddComponent<AudioSource>());
            Add<LevelSoundEffects>();
            // Offline and not running: requests fall back to their defaults, uploads stay asked.
            var net = Add<NetworkService>();
            net.enabled = false;
            Set(net, "_connected", false);
            (_cruid = Add<CruidService>()).Initialize(_user, net);
            Add<CommercialBreakTimer>().Initialize(net);
            Add<AdManager>();
            Add<GameStateManager>().OnShowGarage(ELevel.Italy);
            SceneManager.LoadScene("LevelItaly");
            Amplitude.Instance.Events.Clear();
            AnalyticsTracker.Initialize();
        }

        private static GameObject Go(string tag = null, bool active = true, GameObject parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(tag ?? "object");
            if (tag != null) go.tag = tag;
            go.transform.SetParent(parent?.transform);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.SetActive(active);
            return go;
        }

        private static T Add<T>(bool active) where T : Component => Go(active: active).AddComponent<T>();

        private static TextMeshProUGUI Text() => Add<TextMeshProUGUI>();

        private bool Logged(string name) => Amplitude.Instance.Events.Any(e => e.Name == name);

        private AdNetworkAdsProvider Ads => Get<AdNetworkAdsProvider>(AdManager.Instance, "_adsProvider");

        private EVehicleType VehicleType => _vehicle.GetComponent<VehicleUpgradeManager>().VehicleType;

        /// <summary>The level scene: vehicle with driver, cameras, HUD, overlays, game over and the run's counters.</summary>
        private void BuildLevel()
        {
            _vehicle = Go("Vehicle");
            _vehicle.AddComponent<VehicleInputReciever>();
            _vehicle.AddComponent<VehicleUpgradeManager>();
            var player = Go(parent: _vehicle).AddComponent<PlayerController>();
            var cam = Go("MainCamera");
            _follower = cam.AddComponent<CameraFollower>();
            _follower.brain = cam.AddComponent<CinemachineBrain>();
            _follower.VehicleVCam = Add<CinemachineFramingTransposer>().gameObject.AddComponent<CinemachineVirtualCamera>();
            _follower.PlayerVCam = Add<CinemachineVirtualCamera>(false);
            _follower.minTimeScale = 0.5f;
            _follower.slowdownDuration = _follower.gameoverStopDuration = 0.2f;
            _follower.slowdownOnDismount = true;
            Set(player, "_cameraZoom", _zoom = cam.AddComponent<CameraZoom>());
            _zoom.mainCamera = cam.AddComponent<Camera>();
            _zoom.collectableCamera = Go("Collectable Camera").AddComponent<Camera>();
            _zoom.cameraFollower = _follower;
            _zoom.minOrtho = 60;
            _zoom.maxOrtho = 80;
            _zoom.lerpFactor = _zoom.screenPositionDamping = 1;

            var hud = Add<GameplayHudController>();
            hud.gameObject.AddComponent<Animator>();
            hud.gameObject.AddComponent<CanvasGroup>();
            hud.pauseButton = Go(active: false);
            var start = Add<GameplayStartScreenController>();
            start.animator = start.gameObject.AddComponent<Animator>();
            _down = Add<Animator>(false).gameObject.AddComponent<DriverDownHUDController>();
            _down.driverDownState = Go();
            _down.headFlipState = Go();
            _down.outOfFuelState = Go();
            _over = Add<Animator>(false).gameObject.AddComponent<GameoverController>();
            _over.gameObject.AddComponent<CanvasGroup>();
            foreach (var text in new[] { "bestDistance", "bestVehicleDistance", "vehicleBestText", "currentDistance", "collectedCoins", "trickBonus", "totalCoins" })
            {
                Set(_over, text, Text());
            }
            _over.newVehicleRecord = Go(active: false);
            _over.newPersonalRecord = Go(active: false);
            _over.doubleCoinsButton = Go();
            _over.doubledCoins = Go(active: false);
            Set(_over.notLoadedHint = Add<TooltipHint>(), "_hint", Go(active: false));
            _over.commercialBreak = Add<CommercialBreak>();

            _state = Go("GameplayController").AddComponent<GameplayStateController>();
            _state.gameplayHud = hud;
            _state.startScreen = start;
            _state.driverDown = _down;
            _state.gameOver = _over;
            Set(_state, "_overlayTextureData", new[] { new ScreenCaptureHandler.TextureOverlayData(new Texture2D(4, 4), new Vector2(1, 1)) });
            _state._shareScreenshotRawImageField = Add<RawImage>();
            Add<ScreenCaptureHandler>();
            Add<Camera>().gameObject.AddComponent<ScreenshotCameraController>()._ScreenshotWidth = 16;
            Add<Camera>().gameObject.AddComponent<ParallaxCamera>();
            var display = Add<ScreenshotDisplay>();
            Set(display, "_levelText", Text());
            Set(display, "_distanceText", Text());
            Text().gameObject.AddComponent<DistanceTracker>();
            _coins = Go("Coin Collector").AddComponent<CoinCollector>();
            _coins.gameObject.AddComponent<TicketCollector>();
            _coins.gameObject.AddComponent<NewRecordDistance>();
        }

        private void DriveTo(float x, float y = 0)
        {
            _vehicle.transform.position = new Vector3(x, y, 0);
            Run(0.1f);
        }

        /// <summary>Drives to the distance with 30 coins and 10 trick coins, ends by driver down and skips to the game-over screen.</summary>
        private void EndRun(int distance)
        {
            Run(0.1f);
            _state.OnGameStarted();
            _coins.OnCoinReachedTarget(30);
            _coins.OnTrickPerformed(10);
            DriveTo(distance);
            _state.OnDriverDown();
            Run(0.1f);
            _down.OnSkippedPressed();
        }

        [Theory]
        [InlineData("OnDriverDown", State.DRIVER_DOWN, "driverDownState")]
        [InlineData("OnHeadFlip", State.HEAD_FLIP, "headFlipState")]
        [InlineData("OnVehicleOutOfFuel", State.OUT_OF_FUEL, "outOfFuelState")]
        [InlineData("VehicleFuelDrainPond", State.IN_POND, "outOfFuelState")]
        [InlineData("OnPauseExit", State.GAME_OVER, null)]
        public void Run_EachEndShowsItsOverlayThenTheGameOverScreen(string end, State state, string overlay)
        {
            BuildLevel();
            Run(0.1f);
            Assert.Equal(State.WAITING_START, _state.gameState);
            _state.OnGameStarted();
            Assert.Equal(State.PLAYING, _state.gameState);
            DriveTo(42);
            Call(_state, end);
            Assert.Equal(state, _state.gameState);
            foreach (var part in new[] { "driverDownState", "headFlipState", "outOfFuelState" })
            {
                Assert.Equal(part == overlay, Get<GameObject>(_down, part).activeSelf);
            }
            Assert.False(RunUntil(() => _over.gameObject.activeSelf, 4.5f));
            if (overlay == null)
            {
                // Pause exit: the driver gets off, time slows to a stop, and the overlay waits 10 s unless skipped.
                Assert.True(_follower.PlayerVCam.gameObject.activeSelf && _zoom.isPlayerDismounted);
                Assert.Equal(0f, Time.timeScale);
                Run(1f);
                Assert.False(_over.gameObject.activeSelf);
                _down.OnSkippedPressed();
            }
            Assert.True(RunUntil(() => _over.gameObject.activeSelf, 1f));
            Assert.Equal(State.GAME_OVER, _state.gameState);
            Assert.StartsWith("42", _over.currentDistance.text);
        }

        [Fact]
        public void GameOver_BanksTheRunSavesBeatenRecordsAndDoublesCoinsByVideo()
        {
            BuildLevel();
            var prefs = GamePreferences.Instance;
            prefs.SetPersonalBest(ELevel.Italy, VehicleType, 100);
            EndRun(250);
            Assert.Equal(40, prefs.GetCoins());
            Assert.Contains(Amplitude.Instance.Events, e => e.Name == "economics_coins_gained" && (string)e.Properties["reason"] == "level_finished_LevelItaly");
            Assert.Equal(2, prefs.GetTickets());
            Assert.Equal(250, prefs.GetPersonalBestDistance(ELevel.Italy, VehicleType));
            Assert.True(_over.newPersonalRecord.activeSelf && _over.newVehicleRecord.activeSelf);
            Assert.Equal(250, prefs.GetDrivingExperienceForLevel(ELevel.Italy));
            Assert.True(Get<bool>(_cruid, "_requestSend"));
            var attempt = Amplitude.Instance.Events.Last(e => e.Name == "gameover_attempt").Properties;
            Assert.Equal(new object[] { "driver_down", true, 2 }, new[] { attempt["reason"], attempt["is_new_record"], attempt["tickets_collected"] });
            // The shareable screenshot, taken at the driver-down, is shown and saved.
            Assert.Equal("Death-share-screenshot", _state._shareScreenshotRawImageField.texture.name);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "screenshot.png")));

            _over.OnWatchVideoAdPressed();
            Run(0.1f);
            Assert.Equal(80, prefs.GetCoins());
            Assert.Equal(60.FormatToString(), _over.collectedCoins.text);
            Assert.False(_over.doubleCoinsButton.activeSelf);
            Assert.True(_over.doubledCoins.activeSelf);
        }

        [Theory]
        [InlineData(false, "OnRestartPressed", "LevelItaly")]
        [InlineData(true, "OnExitPressed", "Garage")]
        public void GameOver_KeepsUnbeatenRecordsNoDoubleWithoutAWatchedVideoAndRestartOrExitAfterDelayAndBreak(bool videoLoaded, string button, string scene)
        {
            BuildLevel();
            var prefs = GamePreferences.Instance;
            prefs.SetPersonalBest(ELevel.Italy, VehicleType, 300);
            Ads.SetAvailable(EAdsPlacement.GameOver, videoLoaded);
            Ads.SkipVideos = true;
            EndRun(250);
            Assert.StartsWith("300", _over.bestDistance.text);
            Assert.False(_over.newPersonalRecord.activeSelf || _over.newVehicleRecord.activeSelf);
            _over.OnWatchVideoAdPressed();
            Run(0.6f);
            Assert.Equal(300, prefs.GetPersonalBestDistance(ELevel.Italy));
            Assert.Equal(40, prefs.GetCoins());
            Assert.True(_over.doubleCoinsButton.activeSelf);
            Assert.Equal(!videoLoaded, Get<GameObject>(_over.notLoadedHint, "_hint").activeSelf);
            Assert.Equal(videoLoaded, Logged("rewardedvideo_gameover_doublecoins_canceled"));
            // Presses count one second after the screen opened; the first then shows the commercial break instead.
            SceneManager.LoadScene("Other");
            Call(_over, button);
            Run(0.5f);
            Assert.Equal("Other", SceneManager.GetActiveScene().name);
            Call(_over, button);
            Assert.True(Logged("interstitial_gameover_shown"));
            Assert.Equal("Other", SceneManager.GetActiveScene().name);
            Call(_over, button);
            Assert.Equal(1, AdManager.Instance.InterstitialShowCount);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void CommercialBreak_WaitsTheTimeoutAndNeverShowsForVip()
        {
            var commercialBreak = Add<CommercialBreak>();
            Assert.True(commercialBreak.Show());
            Assert.False(commercialBreak.Show());
            // Offline, the timer waits the default 180 s the request falls back to.
            Run(175f, 1f);
            Assert.False(commercialBreak.Show());
            Run(6f, 1f);
            Assert.True(commercialBreak.Show());
            Run(181f, 1f);
            _user.DirectUpdateVip(true);
            Assert.False(commercialBreak.Show());
            _user.DirectUpdateVip(false);
            Ads.SetAvailable(EAdsPlacement.CommercialBreak, false);
            Assert.False(commercialBreak.Show());
            Assert.Equal(2, AdManager.Instance.InterstitialShowCount);
        }

        private T Part<T>(float x, float y, int layer = 0) where T : Component
        {
            var part = Go(parent: _vehicle, x: x, y: y);
            part.layer = layer;
            return part.AddComponent<T>();
        }

        private PartialGroundDetector Wheel(float x)
        {
            var wheel = Part<CircleCollider2D>(x, 0.3f);
            wheel.radius = 0.35f;
            var detector = wheel.gameObject.AddComponent<PartialGroundDetector>();
            Set(detector, "_groundMask", (LayerMask)(1 << 8));
            return detector;
        }

        [Fact]
        public void Driving_InputsSpeedZoomDistanceAirTrickCoinsAndCoinPickup()
        {
            BuildLevel();
            var ground = Add<BoxCollider2D>();
            ground.size = new Vector2(1000, 1);
            ground.gameObject.layer = 8;
            ground.transform.position = new Vector3(0, -0.5f, 0);
            var air = _vehicle.AddComponent<AirDetector>();
            air.obstaclesMask = 1 << 8;
            air.maxJumpHeight = 10;
            air.frontPartialDetector = Wheel(1);
            air.rearPartialDetector = Wheel(-1);
            var body = Part<BoxCollider2D>(0, 0.8f, 9);
            body.size = new Vector2(2.5f, 0.6f);
            air.bodyColliders = new Collider2D[] { body };
            var buttons = Add<ButtonInputReceiver>();
            var trick = Text().gameObject.AddComponent<AirTrickController>();
            trick.airText = trick.GetComponent<TextMeshProUGUI>();
            trick.gameObject.AddComponent<ZaldeTra.Localization.UILocalization>()._key = "sub_best";
            trick.revealAnimator = trick.hideAnimator = trick.gameObject.AddComponent<Animator>();
            trick.coinRewardAmount = 5;
            trick.coinRewardRate = 1;
            trick.airingDelay = 0.5f;
            Layers.Set(10, "Collected");
            Go("UICamera").AddComponent<Camera>();
            _coins.gameObject.AddComponent<RectTransform>();
            var coin = Add<Coin>();
            coin.gameObject.AddComponent<SpriteRenderer>();
            coin.coinValue = 5;
            coin.collisionMask = 1 << 9;
            coin.activatedLayer = "Collected";
            coin.flyDuration = coin.fadeDuration = 0.2f;
            coin.distanceThreshold = 0.5f;
            Run(0.1f);
            // A coin touched before the start stays; once playing it flies to the collector and counts on arrival.
            Call(coin, "OnTriggerEnter2D", body);
            _state.OnGameStarted();
            Run(0.5f);
            Assert.True(coin.gameObject.activeSelf);
            Call(coin, "OnTriggerEnter2D", body);
            Assert.Equal(0, CoinCollector.collectedCoins);
            Assert.True(RunUntil(() => !coin.gameObject.activeSelf, 2f));
            Assert.Equal(5, CoinCollector.collectedCoins);

            var rb = _vehicle.GetComponent<Rigidbody2D>();
            buttons.OnGasPressed();
            Run(1f);
            buttons.OnGasReleased();
            float speed = rb.velocity.x;
            Assert.InRange(speed, 9f, 11f);
            Run(0.1f);
            Assert.Equal(60 + 20 * Mathf.Clamp01(speed / _zoom.maxVehicleSpeed), _zoom.collectableCamera.fieldOfView, 2);
            buttons.OnBrakePressed();
            Run(0.5f);
            buttons.OnBrakeReleased();
            Assert.InRange(rb.velocity.x, speed - 6f, speed - 4f);

            DriveTo(30);
            DriveTo(10);
            Assert.Equal(30, DistanceTracker.DistanceReached);
            Assert.False(air.isAiring);
            Assert.Equal(1f, rb.gravityScale);
            // 4.5 above the ground: gravity eases toward airing gravity; airtime pays 5 coins a second after 0.5 s.
            DriveTo(10, 4.5f);
            Run(2.5f);
            Assert.True(air.isAiring);
            Assert.Equal(1f - 0.15f * 0.55f, rb.gravityScale, 3);
            Assert.Equal(10, CoinCollector.trickCoins);
            DriveTo(10);
            Assert.False(air.isAiring || air.isOneWheelGrounded);
            Assert.Equal(1f, rb.gravityScale);
        }

        [Fact]
        public void Tutorial_TapSlowMotionTipsSuccessLicenceChestAndMenu()
        {
            BuildLevel();
            _user.Country = "DE";
            Add<FacebookManager>();
            Add<TransitionEffect>();
            var buttons = Add<ButtonInputReceiver>();
            var demo = Add<DemoLevelManager>(false);
            demo.ControlButtons = new[] { Add<Button>(), Add<Button>() };
            demo.IndicatorCircleRight = Add<Animator>(false).gameObject;
            demo.IndicatorCircleLeft = Go(active: false);
            demo.RotationImage = Go(active: false);
            var sprite = Go(parent: demo.RotationImage).AddComponent<SpriteRenderer>();
            sprite.color = new Color(1, 1, 1, 0);
            demo.TipInfoPanel = Go(active: false);
            demo.SuccessPanel = Go(active: false);
            demo.GameLogo = Add<Animator>().gameObject;
            var licence = Add<DriversLicenseDialogue>(false);
            licence.input = Add<TMP_InputField>();
            licence.hintText = Text();
            licence._flagIconImageField = Add<Image>();
            demo.DriverLicenseDialog = licence.gameObject;
            var chest = Add<Animator>(false).gameObject.AddComponent<ChestRevealScreen>();
            chest.chestIcon = Add<Image>();
            demo.CustomizationRewards = new Chest.CustomizationReward[0];
            var startText = Go();
            Set(demo, "_parentAnimator", demo.gameObject.AddComponent<Animator>());
            Set(demo, "_hudController", _state.gameplayHud);
            Set(demo, "_startText", startText);
            Set(demo, "_chestRevealScreen", chest);
            Set(demo, "_slomoChangeDuration", 0.5f);
            Set(demo, "_timeScale", 0.25f);
            demo.gameObject.SetActive(true);
            Run(0.1f);
            var vehicle = _vehicle.GetComponent<VehicleController>();

            buttons.OnGasPressed();
            Assert.Equal(0f, vehicle.Throttle);
            InputState.SetMouseButton(0, true);
            Run(0.05f);
            InputState.SetMouseButton(0, false);
            Run(0.05f);
            Assert.True(DemoLevelManager.HasRunOnce && demo.ControlButtons[1].interactable);
            Assert.False(startText.activeSelf);
            buttons.OnGasPressed();
            Assert.Equal(1f, vehicle.Throttle);
            Assert.False(demo.IndicatorCircleRight.activeSelf);

            demo.ChangeTimeScale(1f);
            Assert.True(RunUntil(() => !Get<bool>(demo, "_stateChanging")));
            Assert.Equal(0.25f, Time.timeScale);
            Assert.Equal(0.005f, Time.fixedDeltaTime, 5);
            Assert.True(demo.IsSloMo && demo.IndicatorCircleLeft.activeSelf && sprite.color.a == 1f);
            demo.ChangeTimeScale(1f);
            Assert.True(RunUntil(() => !demo.RotationImage.activeSelf));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(demo.IsSloMo || demo.IndicatorCircleLeft.activeSelf);

            _state.OnDriverDown();
            Assert.True(RunUntil(() => demo.TipInfoPanel.activeSelf, 6f));
            Assert.True(Logged("tutorial_failed_driverdown"));
            _coins.OnCoinReachedTarget(7);
            _state.VehicleFuelDrainPond();
            _down.OnSkippedPressed();
            Assert.True(demo.SuccessPanel.activeSelf && licence.gameObject.activeSelf);
            Run(0.5f);
            licence.OnContinuePressed();
            Assert.True(chest.gameObject.activeSelf);
            Assert.Equal(99, chest.index);

            // What the reward screen's Done does in the tutorial.
            demo.StartCoroutine("GoToMenu");
            Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 2f));
            Assert.Equal(10007, GamePreferences.Instance.GetCoins());
            Assert.True(Get<bool>(_cruid, "_requestSend"));
        }

        [Fact]
        public void Terrain_RuleShapesBlocksBridgesSlopeNoiseAndDropsCollectedCoinBags()
        {
            GamePreferences.Instance.SetCoinBagCollected(ELevel.Italy, 45);
            var terrain = Add<QuickTerrain>(false);
            var rule = terrain.gameObject.AddComponent<CustomTerrainGenerationRule>();
            rule.bridgeBlocks = new[] { new CustomBlock { prefab = Go(active: false), width = 8 } };
            rule.minSegmentWidth = rule.maxSegmentWidth = 25;
            rule.blockSize = 10;
            rule.blockResolution = 2;
            rule.minBlockSize = 4;
            rule.targetSlopeValue = 0.5f;
            rule.targetSlopeDistance = 100;
            NoiseList steep = new NoiseList(), rough = new NoiseList();
            rule.noiseSamples = new List<Sample> { new Sample { noise = steep, placementDistance = 20 }, new Sample { noise = rough, placementDistance = 50 } };
            var bag = Go(active: false);
            bag.name = "Coin Bag";
            terrain.items = new[] { new QuickTerrain.ItemPlacement { prefab = bag } };
            terrain.generate_ahead = 90;
            var blocks = new List<(Block block, NoiseList noise, float slope)>();
            var items = new List<ItemGenerationData>();
            terrain.on_generation_over += b => blocks.Add((b, terrain.noise_layers[1], terrain.noise_layers[1].slope));
            terrain.on_item_generated += items.Add;
            terrain.gameObject.SetActive(true);
            Run(0.1f);

            // Runs of 25 in blocks of 10 (the last one cut), a bridge of 8 before each new run.
            Assert.Equal(new float[] { 10, 10, 10, 10, 5, 8, 10, 10, 10, 5 }, blocks.Take(10).Select(b => b.block.points.Last().x - b.block.points[0].x));
            Assert.Equal(new[] { 21, 21, 21, 21, 11 }, blocks.Take(5).Select(b => b.block.points.Length));
            Assert.NotNull(blocks[5].block.custom_object);
            Assert.Equal(new[] { 0.05f, 0.1f, 0.15f, 0.17f }, blocks.Skip(1).Take(4).Select(b => b.slope));
            Assert.Equal(new[] { steep, steep, rough }, new[] { blocks[2].noise, blocks[6].noise, blocks[8].noise });
            Assert.Equal(items.Where(i => i.index >= 7).Select(i => i.index), items.Where(i => i.item != null).Select(i => i.index));
            Assert.Equal(7, items.First(i => i.item != null).index);
        }
    }
}
