/*
 * Plays through gameplay flows in a level scene that is assembled in code: each way a run can end,
 * the game-over screen with its coin banking, records, rewarded video and interstitial, the
 * commercial-break timer, driving and airtime, the tutorial, and terrain generation. Services sets
 * up the start services with the network component disabled and marked unconnected, so cloud
 * uploads are only requested and never sent. BuildLevel then adds the objects that the level's
 * components expect and assigns their private fields through Wire by name. Tests advance frames
 * with the base class Run helpers and check GamePreferences, recorded Amplitude events, scene
 * names and private fields, so these field names must match the components.
 */
using System.Collections.Generic;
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
        /// <summary>
        /// These are set by Services and BuildLevel within each test and read by the helpers and
        /// assertions that follow.
        /// </summary>
        private UserState _user;
        private CruidService _cruid;
        private GameplayStateController _state;
        private GameoverController _over;
        private DriverDownHUDController _down;
        private GameObject _vehicle;
        private CoinCollector _coins;
        private CameraFollower _follower;
        private CameraZoom _zoom;

        /// <summary>The start's services, offline: uploads stay asked.</summary>
        private void Services()
        {
            _user = NewUserState();
            // Sound is turned off before the audio controller is created.
            GamePreferences.Instance.SetSoundToggle(false);
            Wire(Add<AudioSource>().gameObject.AddComponent<AudioController>(), "_musicSource", AudioController.instance.GetComponent<AudioSource>());
            Add<LevelSoundEffects>();
            // With _connected false and the component disabled, the network never runs its update
            // loop. Uploads only set CruidService's _requestSend, which the tests check.
            var net = Wire(Add<NetworkService>(), "_connected", false);
            net.enabled = false;
            (_cruid = Add<CruidService>()).Initialize(_user, net);
            Add<CommercialBreakTimer>().Initialize(net);
            Add<AdManager>();
            // The garage state for Italy is set before the level scene loads, and the Italy
            // records in the tests depend on it.
            Add<GameStateManager>().OnShowGarage(ELevel.Italy);
            SceneManager.LoadScene("LevelItaly");
            // Cleared after the scene loads, so only events raised by the test itself are checked.
            Amplitude.Instance.Events.Clear();
            AnalyticsTracker.Initialize();
        }

        private static GameObject Go(string tag = null, GameObject parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(tag ?? "object");
            // A tag also becomes the object's name. Without a tag the object is named "object" and
            // left untagged.
            if (tag != null) go.tag = tag;
            // A null parent puts the object at the scene root.
            go.transform.SetParent(parent?.transform);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// Creates an object when none is given, deactivates it and returns it. It is used for
        /// parts that must start hidden.
        /// </summary>
        private static GameObject Off(GameObject go = null)
        {
            (go = go ?? Go()).SetActive(false);
            return go;
        }


        private static T Wire<T>(T target, params object[] fields)
        {
            // Fields come as name and value pairs. An odd count reads past the end of the array
            // and throws.
            for (int i = 0; i < fields.Length; i += 2) Set(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        private static TextMeshProUGUI Text() => Add<TextMeshProUGUI>();

        /// <summary>
        /// True if any recorded analytics event has this name.
        /// </summary>
        private bool Logged(string name) => Amplitude.Instance.Events.Any(e => e.Name == name);

        private AdNetworkAdsProvider Ads => Get<AdNetworkAdsProvider>(AdManager.Instance, "_adsProvider");

        private EVehicleType VehicleType => _vehicle.GetComponent<VehicleUpgradeManager>().VehicleType;

        /// <summary>The level scene as its file wires it.</summary>
        private void BuildLevel()
        {
            Services();
            _vehicle = Go("Vehicle");
            _vehicle.AddComponent<VehicleInputReciever>();
            Wire(_vehicle.AddComponent<VehicleUpgradeManager>(), "_maxVehicleSpeed", 20f);
            var cam = Go("MainCamera");
            // PlayerVCam starts inactive. The pause-exit case expects it to be active once the
            // driver dismounts.
            _follower = Wire(cam.AddComponent<CameraFollower>(), "brain", cam.AddComponent<CinemachineBrain>(), "minTimeScale", 0.5f, "slowdownDuration", 0.2f, "gameoverStopDuration", 0.2f, "slowdownOnDismount", true,
                "VehicleVCam", Add<CinemachineFramingTransposer>().gameObject.AddComponent<CinemachineVirtualCamera>(), "PlayerVCam", Off().AddComponent<CinemachineVirtualCamera>());
            // collectableCamera is the camera whose fieldOfView the driving test checks against
            // the speed.
            _zoom = Wire(cam.AddComponent<CameraZoom>(), "mainCamera", cam.AddComponent<Camera>(), "collectableCamera", Go("Collectable Camera").AddComponent<Camera>(), "cameraFollower", _follower,
                "minOrtho", 60f, "maxOrtho", 80f, "lerpFactor", 1f, "screenPositionDamping", 1f);
            Wire(Go(parent: _vehicle).AddComponent<PlayerController>(), "_cameraZoom", _zoom);

            var hud = Wire(Add<CanvasGroup>().gameObject.AddComponent<GameplayHudController>(), "pauseButton", Off());
            hud.gameObject.AddComponent<Animator>();
            var start = Add<GameplayStartScreenController>();
            start.animator = start.gameObject.AddComponent<Animator>();
            // The overlay starts hidden, with the three state objects that each run ending
            // switches on.
            _down = Wire(Off().AddComponent<Animator>().gameObject.AddComponent<DriverDownHUDController>(), "driverDownState", Go(), "headFlipState", Go(), "outOfFuelState", Go());
            // The game-over screen starts hidden. doubleCoinsButton starts active and doubledCoins
            // inactive, and the video tests check both swaps.
            _over = Wire(Off().AddComponent<GameoverController>(), "newVehicleRecord", Off(), "newPersonalRecord", Off(), "doubleCoinsButton", Go(), "doubledCoins", Off(),
                "notLoadedHint", Wire(Add<TooltipHint>(), "_hint", Off()), "commercialBreak", Add<CommercialBreak>());
            _over.gameObject.AddComponent<Animator>().gameObject.AddComponent<CanvasGroup>();
            // Each named text field of the game-over screen gets its own text component, such as
            // currentDistance, which shows the run's distance.
            foreach (var text in new[] { "bestDistance", "bestVehicleDistance", "vehicleBestText", "currentDistance", "collectedCoins", "trickBonus", "totalCoins" }) Set(_over, text, Text());
            // A 4×4 overlay texture and a RawImage are enough for the share screenshot that the
            // game-over test checks by texture name.
            _state = Wire(Go("GameplayController").AddComponent<GameplayStateController>(), "gameplayHud", hud, "startScreen", start, "driverDown", _down, "gameOver", _over,
                "_overlayTextureData", new[] { new ScreenCaptureHandler.TextureOverlayData(new Texture2D(4, 4), new Vector2(1, 1)) }, "_shareScreenshotRawImageField", Add<RawImage>());
            Add<ScreenCaptureHandler>();
            Add<Camera>().gameObject.AddComponent<ScreenshotCameraController>()._ScreenshotWidth = 16;
            Add<Camera>().gameObject.AddComponent<ParallaxCamera>();
            Wire(Add<ScreenshotDisplay>(), "_levelText", Text(), "_distanceText", Text());
            Text().gameObject.AddComponent<DistanceTracker>();
            _coins = Go("Coin Collector").AddComponent<CoinCollector>();
            _coins.gameObject.AddComponent<TicketCollector>();
            _coins.gameObject.AddComponent<NewRecordDistance>();
        }

        private void DriveTo(float x, float y = 0)
        {
            // Teleports the vehicle, then runs 0.1 s so that distance and record trackers read the
            // new position.
            _vehicle.transform.position = new Vector3(x, y, 0);
            Run(0.1f);
        }

        /// <summary>40 coins, driver down, Skip.</summary>
        private void EndRun(int distance)
        {
            // One short run first lets the scene's components start before the game begins.
            Run(0.1f);
            _state.OnGameStarted();
            // 30 coins from pickups plus 10 from a trick make the 40 coins the game-over tests
            // expect.
            _coins.OnCoinReachedTarget(30); _coins.OnTrickPerformed(10);
            DriveTo(distance);
            _state.OnDriverDown();
            Run(0.1f);
            // Skip moves straight to game over instead of waiting for the overlay.
            _down.OnSkippedPressed();
        }

        [Theory]
        [InlineData("OnDriverDown", State.DRIVER_DOWN, "driverDownState")]
        [InlineData("OnHeadFlip", State.HEAD_FLIP, "headFlipState")]
        [InlineData("OnVehicleOutOfFuel", State.OUT_OF_FUEL, "outOfFuelState")]
        [InlineData("VehicleFuelDrainPond", State.IN_POND, "outOfFuelState")]
        [InlineData("OnPauseExit", State.GAME_OVER, null)]
        public void Run_EachEndShowsItsOverlayThenGameOver(string end, State state, string overlay)
        {
            BuildLevel();
            Run(0.1f);
            Assert.Equal(State.WAITING_START, _state.gameState);
            _state.OnGameStarted();
            DriveTo(42);
            // The end method is called by name through reflection, so one test covers every
            // ending.
            Call(_state, end);
            Assert.Equal(state, _state.gameState);
            // Only the overlay child for this ending is active. The other two stay hidden.
            foreach (var part in new[] { "driverDownState", "headFlipState", "outOfFuelState" }) Assert.Equal(part == overlay, Get<GameObject>(_down, part).activeSelf);
            // The game-over screen must not appear within the first 4.5 s.
            Assert.False(RunUntil(() => _over.gameObject.activeSelf, 4.5f));
            if (overlay == null)
            {
                // Pause exit: the driver gets off, time stops, the overlay waits 10 s.
                Assert.True(_follower.PlayerVCam.gameObject.activeSelf && _zoom.isPlayerDismounted && Time.timeScale == 0);
                _down.OnSkippedPressed();
            }
            // The game-over screen must appear within the next second, from the overlay delay or
            // from the Skip press.
            Assert.True(RunUntil(() => _over.gameObject.activeSelf, 1f));
            Assert.Equal(State.GAME_OVER, _state.gameState);
            // The distance of 42 set by DriveTo is what the screen shows.
            Assert.StartsWith("42", _over.currentDistance.text);
        }

        [Fact]
        public void GameOver_BanksRunSavesBeatenRecordsDoublesByVideo()
        {
            BuildLevel();
            var prefs = GamePreferences.Instance;
            // A best of 100 is below the run's 250, so both the level record and the vehicle
            // record are beaten.
            prefs.SetPersonalBest(ELevel.Italy, VehicleType, 100);
            EndRun(250);
            Assert.Contains(Amplitude.Instance.Events, e => e.Name == "economics_coins_gained" && (string)e.Properties["reason"] == "level_finished_LevelItaly");
            // Coins 40 (30 plus 10), tickets 2, and a personal best and driving experience of 250,
            // all banked at game over.
            Assert.Equal((40, 2, 250, 250), (prefs.GetCoins(), prefs.GetTickets(), prefs.GetPersonalBestDistance(ELevel.Italy, VehicleType), prefs.GetDrivingExperienceForLevel(ELevel.Italy)));
            Assert.True(_over.newPersonalRecord.activeSelf && _over.newVehicleRecord.activeSelf);
            // The upload is requested, but the network is offline, so it stays pending.
            Assert.True(Get<bool>(_cruid, "_requestSend"));
            var attempt = Amplitude.Instance.Events.Last(e => e.Name == "gameover_attempt").Properties;
            Assert.Equal(new object[] { "driver_down", true, 2 }, new[] { attempt["reason"], attempt["is_new_record"], attempt["tickets_collected"] });
            Assert.Equal("Death-share-screenshot", _state._shareScreenshotRawImageField.texture.name);

            // With the default ad provider the video plays and pays out, so the 40 banked coins
            // become 80.
            _over.OnWatchVideoAdPressed();
            Run(0.1f);
            Assert.Equal(80, prefs.GetCoins());
            Assert.Equal(60.FormatToString(), _over.collectedCoins.text);
            Assert.True(_over.doubledCoins.activeSelf && !_over.doubleCoinsButton.activeSelf);
        }

        [Theory]
        [InlineData(false, "OnRestartPressed", "LevelItaly")]
        [InlineData(true, "OnExitPressed", "Garage")]
        public void GameOver_UnbeatenRecordsUnwatchedVideoAndDelayedRestartOrExit(bool videoLoaded, string button, string scene)
        {
            BuildLevel();
            var prefs = GamePreferences.Instance;
            // A best of 300 is above the run's 250, so neither record flag may show.
            prefs.SetPersonalBest(ELevel.Italy, VehicleType, 300);
            Ads.SetAvailable(EAdsPlacement.GameOver, videoLoaded);
            // Videos are skipped, so pressing watch pays nothing and coins stay at 40.
            Ads.SkipVideos = true;
            EndRun(250);
            Assert.False(_over.newPersonalRecord.activeSelf || _over.newVehicleRecord.activeSelf);
            _over.OnWatchVideoAdPressed();
            Run(0.6f);
            Assert.Equal((300, 40), (prefs.GetPersonalBestDistance(ELevel.Italy), prefs.GetCoins()));
            Assert.True(_over.doubleCoinsButton.activeSelf);
            // The not-loaded hint appears only when no video was loaded.
            Assert.Equal(!videoLoaded, Get<GameObject>(_over.notLoadedHint, "_hint").activeSelf);
            // Presses count after 1 s; the first shows the commercial break.
            SceneManager.LoadScene("Other");
            Call(_over, button);
            // The first press came too early and changed nothing.
            Run(0.5f);
            Assert.Equal("Other", SceneManager.GetActiveScene().name);
            Call(_over, button);
            Assert.True(Logged("interstitial_gameover_shown") && SceneManager.GetActiveScene().name == "Other");
            // The third press loads the scene for this button, after exactly one interstitial,
            // with time running again at scale 1.
            Call(_over, button);
            Assert.Equal((1, scene, 1f), (AdManager.Instance.InterstitialShowCount, SceneManager.GetActiveScene().name, Time.timeScale));
        }

        [Fact]
        public void CommercialBreak_WaitsTheServersTimeoutNeverForVip()
        {
            var server = StartServer();
            // The server answers a 30 s timeout, which the timer waits for between breaks.
            server.CommercialBreakTimeout = 30;
            SignIn(server);
            var commercialBreak = Add<CommercialBreak>();
            // The first break shows and starts the timer.
            Assert.True(commercialBreak.Show());
            // The timer starts only once its coroutine exists, so the check waits for it in real
            // time.
            Assert.True(RunUntilReal(() => Get<Coroutine>(MonoSingleton<CommercialBreakTimer>.Instance, "_timerCoroutine") != null));
            Assert.False(commercialBreak.Show());
            Run(28f, 1f);
            Assert.False(commercialBreak.Show());
            // 28 s plus 3 s is 31 s, past the 30 s timeout, so a break may show again.
            Run(3f, 1f);
            var user = Get<UserState>(GamePreferences.Instance, "_userState");
            // A VIP user never gets a break, even after the timeout. Clearing VIP makes the break
            // show again.
            user.DirectUpdateVip(true);
            Assert.False(commercialBreak.Show());
            user.DirectUpdateVip(false);
            Assert.True(commercialBreak.Show());
        }

        [Fact]
        public void Driving_CoinInputsZoomDistanceAirAndTricks()
        {
            BuildLevel();
            var ground = Go(y: -0.5f);
            ground.layer = 8;
            // The ground on layer 8 is 1000 wide and 1 high, centred at -0.5, so its top is at y
            // 0.
            ground.AddComponent<BoxCollider2D>().size = new Vector2(1000, 1);
            // The body on layer 9 is 0.6 high at 0.8, so its bottom is at 0.5, above the ground.
            var body = Go(parent: _vehicle, y: 0.8f).AddComponent<BoxCollider2D>();
            body.size = new Vector2(2.5f, 0.6f);
            body.gameObject.layer = 9;
            // Wheels of radius 0.35 at x ±1 and y 0.3 reach down to -0.05, just into the ground,
            // so both detectors start grounded.
            var wheels = new[] { 1f, -1f }.Select(x => Go(parent: _vehicle, x: x, y: 0.3f).AddComponent<CircleCollider2D>()).ToArray();
            var air = Wire(_vehicle.AddComponent<AirDetector>(), "obstaclesMask", (LayerMask)(1 << 8), "maxJumpHeight", 10f, "bodyColliders", new Collider2D[] { body },
                "frontPartialDetector", wheels[0].gameObject.AddComponent<PartialGroundDetector>(), "rearPartialDetector", wheels[1].gameObject.AddComponent<PartialGroundDetector>());
            foreach (var wheel in wheels)
            {
                wheel.radius = 0.35f;
                Set(wheel.GetComponent<PartialGroundDetector>(), "_groundMask", air.obstaclesMask);
            }
            var buttons = Add<ButtonInputReceiver>();
            var text = Text();
            text.gameObject.AddComponent<ZaldeTra.Localization.UILocalization>()._key = "sub_best";
            Wire(text.gameObject.AddComponent<AirTrickController>(), "airText", text, "revealAnimator", text.gameObject.AddComponent<Animator>(), "hideAnimator", text.GetComponent<Animator>(),
                "coinRewardAmount", 5, "coinRewardRate", 1f, "airingDelay", 0.5f);
            // Layer 10 is named "Collected" for the coin's activatedLayer, which is looked up by
            // name.
            Layers.Set(10, "Collected");
            Go("UICamera").AddComponent<Camera>();
            _coins.gameObject.AddComponent<RectTransform>();
            // The coin reacts only to layer 9, the body's layer, and is worth 5.
            var coin = Wire(Add<SpriteRenderer>().gameObject.AddComponent<Coin>(), "coinValue", 5, "collisionMask", (LayerMask)(1 << 9), "activatedLayer", "Collected",
                "flyDuration", 0.2f, "fadeDuration", 0.2f, "distanceThreshold", 0.5f);
            Run(0.1f);
            // Only while playing it flies to the collector, counted on arrival.
            Call(coin, "OnTriggerEnter2D", body);
            _state.OnGameStarted();
            Run(0.5f);
            Assert.True(coin.gameObject.activeSelf);
            // During play the same trigger starts the flight. The coin is counted when it arrives,
            // then deactivated.
            Call(coin, "OnTriggerEnter2D", body);
            Assert.True(RunUntil(() => !coin.gameObject.activeSelf, 2f));
            Assert.Equal(5, CoinCollector.collectedCoins);

            var rb = _vehicle.GetComponent<Rigidbody2D>();
            // One second of gas must reach 9 to 11, below the 20 set as the vehicle's maximum
            // speed.
            buttons.OnGasPressed(); Run(1f); buttons.OnGasReleased();
            float speed = rb.velocity.x;
            Assert.InRange(speed, 9f, 11f);
            Run(0.1f);
            // The collectable camera's field of view is 60 plus the speed, to two decimal places.
            Assert.Equal(60 + speed, _zoom.collectableCamera.fieldOfView, 2);
            buttons.OnBrakePressed(); Run(0.5f); buttons.OnBrakeReleased();
            // Half a second of braking takes 4 to 6 off the speed.
            Assert.InRange(rb.velocity.x, speed - 6f, speed - 4f);

            DriveTo(30);
            _coins.OnCoinReachedTarget(100);
            // Driving back to 10 after 30 leaves the distance reached at 30, its maximum.
            DriveTo(10);
            // The coin bag reached at 30 is counted once and stored as the bag distance for Italy.
            Assert.Equal((30, 1, 30), (DistanceTracker.DistanceReached, CoinCollector.collectedCoinBagsCount, GamePreferences.Instance.GetCoinBagCollected(ELevel.Italy)));
            // 4.5 above ground: gravity eased; airtime pays 5 coins a second after 0.5 s.
            DriveTo(10, 4.5f);
            // 2.5 s of air less the 0.5 s airing delay leaves 2 s, which at 5 coins a second pays
            // 10 trick coins.
            Run(2.5f);
            Assert.True(air.isAiring && CoinCollector.trickCoins == 10);
            // 4.5 over a maxJumpHeight of 10 is 0.45, so gravity is 1 − 0.15 × 0.45 = 0.9325.
            Assert.Equal(1f - 0.15f * 0.45f, rb.gravityScale, 3);
            DriveTo(10);
            // Landing ends airing and restores gravity to 1.
            Assert.True(!air.isAiring && !air.isOneWheelGrounded && rb.gravityScale == 1f);
        }

        [Fact]
        public void Tutorial_TapSlowMotionTipsSuccessChestAndMenu()
        {
            BuildLevel();
            _user.Country = "DE";
            Add<FacebookManager>();
            Add<TransitionEffect>();
            var buttons = Add<ButtonInputReceiver>();
            var rotation = Off();
            var sprite = Go(parent: rotation).AddComponent<SpriteRenderer>();
            // The rotation sprite starts fully transparent. Slow motion must make it opaque.
            sprite.color = new Color(1, 1, 1, 0);
            var licence = Wire(Off().AddComponent<DriversLicenseDialogue>(), "input", Add<TMP_InputField>(), "hintText", Text(), "_flagIconImageField", Add<Image>());
            var chest = Wire(Off().AddComponent<Animator>().gameObject.AddComponent<ChestRevealScreen>(), "chestIcon", Add<Image>(), "slotManager", Wire(Add<RewardSlotManager>(), "buttonSkip", Go(), "buttonDone", Off()));
            // The chest's slot manager reads slots 1 to 5, and each slot needs all of its reward
            // parts.
            for (int i = 1; i <= 5; i++) Set(chest.slotManager, "slot" + i, Wire(Add<RewardSlot>(), "coinReward", Go(), "gemReward", Go(), "coinsText", Text(), "gemsText", Text(),
                "customizationReward", Wire(Add<RewardCustomization>(), "icon", Add<Image>()), "freeGiftReward", Wire(Add<RewardFreeGift>(), "notLoadedHint", Wire(Add<TooltipHint>(), "_hint", Go()))));
            // Its chest gives a vehicle item and a costume item.
            Add<PlayerCustomizations>().costumes = new List<PlayerCostumeSetting> { Wire(ScriptableObject.CreateInstance<PlayerCostumeSetting>(), "_costumeType", ECostumeType.Chef, "_costumeRarity", ItemRarity.COMMON, "_hat", Resources.Load<Sprite>("hat")) };
            var paint = Wire(ScriptableObject.CreateInstance<VehiclePaintJobSetting>(), "_paintType", EPaintJobType.jeep_camo, "_rarity", ItemRarity.COMMON);
            Wire(Add<VehicleCustomizations>(), "vehiclePaintJobs", new List<VehiclePaintJobs> { Wire(_vehicle.AddComponent<VehiclePaintJobs>(), "paintJobs", new List<VehiclePaintJobSetting> { paint }) }, "vehicleWheels", new List<VehicleWheels>());
            var startText = Go();
            var reward = new Chest.CustomizationReward();
            var demo = Wire(Off().AddComponent<DemoLevelManager>(), "ControlButtons", new[] { Add<Button>(), Add<Button>() }, "IndicatorCircleRight", Off(Add<Animator>().gameObject), "IndicatorCircleLeft", Off(),
                "RotationImage", rotation, "TipInfoPanel", Off(), "SuccessPanel", Off(), "GameLogo", Add<Animator>().gameObject, "DriverLicenseDialog", licence.gameObject,
                "CustomizationRewards", new[] { reward, reward }, "_hudController", _state.gameplayHud, "_startText", startText, "_chestRevealScreen", chest,
                "_slomoChangeDuration", 0.5f, "_timeScale", 0.25f);
            Set(demo, "_parentAnimator", demo.gameObject.AddComponent<Animator>());
            demo.gameObject.SetActive(true);
            Run(0.1f);
            var vehicle = _vehicle.GetComponent<VehicleController>();

            buttons.OnGasPressed();
            // Before the first tap, gas is ignored and the throttle stays 0.
            Assert.Equal(0f, vehicle.Throttle);
            // A press and a release of the mouse count as the tap that starts the tutorial.
            InputState.SetMouseButton(0, true); Run(0.05f); InputState.SetMouseButton(0, false); Run(0.05f);
            Assert.True(DemoLevelManager.HasRunOnce && demo.ControlButtons[1].interactable && !startText.activeSelf);
            buttons.OnGasPressed();
            // After the tap, gas works and the right-hand indicator hides.
            Assert.True(vehicle.Throttle == 1f && !demo.IndicatorCircleRight.activeSelf);

            // The first call moves into slow motion. The next one, below, moves back out.
            demo.ChangeTimeScale(1f);
            Assert.True(RunUntil(() => !Get<bool>(demo, "_stateChanging")));
            // The fixed step scales with the time: 0.25 × 0.02 = 0.005.
            Assert.Equal((0.25f, 0.005f), (Time.timeScale, Time.fixedDeltaTime));
            Assert.True(demo.IsSloMo && demo.IndicatorCircleLeft.activeSelf && sprite.color.a == 1f);
            demo.ChangeTimeScale(1f);
            // Leaving slow motion ends once the rotation hint is hidden, with the scale back at 1.
            Assert.True(RunUntil(() => !rotation.activeSelf));
            Assert.True(Time.timeScale == 1f && !demo.IsSloMo && !demo.IndicatorCircleLeft.activeSelf);

            _state.OnDriverDown();
            // The tip panel must appear within 6 s of the driver going down.
            Assert.True(RunUntil(() => demo.TipInfoPanel.activeSelf, 6f));
            _coins.OnCoinReachedTarget(7);
            _state.VehicleFuelDrainPond();
            _down.OnSkippedPressed();
            // Ending the run shows the success panel together with the driver's licence dialog.
            Assert.True(demo.SuccessPanel.activeSelf && licence.gameObject.activeSelf);
            licence.OnContinuePressed();
            Assert.True(chest.gameObject.activeSelf && chest.index == 99);

            Assert.True(RunUntil(() => chest.slotManager.buttonDone.activeSelf));
            chest.slotManager.OnButtonPressed();
            // Finishing the chest leads to the main menu within 2 s.
            Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 2f));
            // Coins are banked and an upload is requested before the menu loads.
            Assert.True(GamePreferences.Instance.GetCoins() == 10007 && Get<bool>(_cruid, "_requestSend"));
        }

        [Fact]
        public void Terrain_BlocksBridgesSlopeNoiseAndCoinBags()
        {
            Services();
            // Coin bags up to 45 count as already collected on Italy.
            GamePreferences.Instance.SetCoinBagCollected(ELevel.Italy, 45);
            var terrain = Off().AddComponent<QuickTerrain>();
            NoiseList steep = new NoiseList(), rough = new NoiseList();
            // Every segment is exactly 26 wide, split into blocks of 10 at 2 points per unit, with
            // an 8-wide bridge block between segments.
            Wire(terrain.gameObject.AddComponent<CustomTerrainGenerationRule>(), "bridgeBlocks", new[] { new CustomBlock { prefab = Off(), width = 8 } },
                "minSegmentWidth", 26f, "maxSegmentWidth", 26f, "blockSize", 10f, "blockResolution", 2f, "minBlockSize", 4f, "targetSlopeValue", 0.5f, "targetSlopeDistance", 100f,
                "noiseSamples", new List<Sample> { new Sample { noise = steep, placementDistance = 20 }, new Sample { noise = rough, placementDistance = 50 } });
            terrain.items = new[] { new QuickTerrain.ItemPlacement { prefab = new GameObject("Coin Bag") } };
            terrain.generate_ahead = 90;
            var blocks = new List<(Block block, NoiseList noise, float slope)>();
            var items = new List<ItemGenerationData>();
            // Records each block together with the second noise layer and its slope at the moment
            // the block was generated.
            terrain.on_generation_over += b => blocks.Add((b, terrain.noise_layers[1], terrain.noise_layers[1].slope));
            terrain.on_item_generated += items.Add;
            terrain.gameObject.SetActive(true);
            Run(0.1f);

            // Runs of 26 in blocks of 10 (the last one cut to what is left), a bridge of 8 before each new run.
            Assert.Equal(new float[] { 10, 10, 10, 10, 6, 8, 10, 10, 10, 6 }, blocks.Take(10).Select(b => b.block.points.Last().x - b.block.points[0].x));
            // At 2 points per unit, a 10-wide block has 10 × 2 + 1 = 21 points and a 6-wide block
            // has 13.
            Assert.Equal(new[] { 21, 21, 21, 21, 13 }, blocks.Take(5).Select(b => b.block.points.Length));
            // The slope climbs block by block toward the 0.5 target, which it reaches over 100 of
            // distance.
            Assert.Equal(new[] { 0.05f, 0.1f, 0.15f, 0.18f }, blocks.Skip(1).Take(4).Select(b => b.slope));
            Assert.Equal(new[] { steep, steep, rough }, new[] { blocks[2].noise, blocks[6].noise, blocks[8].noise });
            // Coin bags before 45 m, the distance already collected on the level, are removed.
            Assert.Equal(items.Where(i => i.index >= 6).Select(i => i.index), items.Where(i => i.item != null).Select(i => i.index));
        }
    }
}
