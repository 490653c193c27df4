using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Analytics.Tracker;
using Analytics.UserData;
using ScriptableObjects;
using Services.Authorization;
using Services.LeaderBoards;
using Services.NotificationService;
using TMPro;
using Transport.Messages.Responses.Leaderboards;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZaldeTra.Localization;

namespace Game.Tests
{
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Holds the condition text of every Unity log message raised while this test runs, such as
        /// the analytics event trace and the invalid hill error.
        /// </summary>
        private readonly List<string> _logs = new List<string>();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test subscribes once and starts with
        /// an empty log list.
        /// </summary>
        public MenuTests() => Application.logMessageReceived += OnLog;

        private void OnLog(string condition, string stackTrace, LogType type) => _logs.Add(condition);

        public override void Dispose()
        {
            // Unsubscribed first, so messages from later tests never reach this instance's list.
            Application.logMessageReceived -= OnLog;
            // The tracker keeps the SDK in statics; later tests start without it, as a fresh launch does.
            foreach (var field in new[] { "_amplitude", "_analyticsUserData" })
                typeof(AnalyticsTracker).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Base cleanup runs only after the tracker statics are cleared.
            base.Dispose();
        }

        /// <summary>A component whose empty UI references and UnityEvents get children before its Awake, as in its prefab.</summary>
        private static T Make<T>(bool active = true, Action<T> wire = null) where T : Component
        {
            // Named after the type so stray objects can be identified in the hierarchy.
            var go = new GameObject(typeof(T).Name);
            // An inactive object delays Awake on the added component until SetActive, so
            // references filled below are present when Awake runs.
            go.SetActive(false);
            var component = go.AddComponent<T>();
            // Walks from T up to MonoBehaviour without including it; DeclaredOnly makes each class
            // contribute only its own fields, so private fields of base classes are reached once.
            for (var type = typeof(T); type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var t = f.FieldType;
                    var ns = t.Namespace ?? "";
                    // Skips fields that already hold a value and fields of game-specific types.
                    // Only UnityEvent, GameObject and components from the Unity, TMPro or
                    // localization namespaces are filled; game types such as the menu display are
                    // left for wire.
                    if (f.GetValue(component) != null || !(t == typeof(UnityEvent) || t == typeof(GameObject) ||
                        typeof(Component).IsAssignableFrom(t) && (ns.StartsWith("UnityEngine") || ns == "TMPro" || ns.StartsWith("ZaldeTra"))))
                        continue;
                    // Each filled field gets its own child named after the field, parented under
                    // the component's object.
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(go.transform);
                    // A UnityEvent field gets a new event, a GameObject field gets the child
                    // itself, and a component field gets a component of the field's exact type
                    // added to the child.
                    f.SetValue(component, t == typeof(UnityEvent) ? new UnityEvent() : t == typeof(GameObject) ? child : (object)child.AddComponent(t));
                }
            // Runs while the object is still inactive, so whatever wire sets is seen by Awake.
            wire?.Invoke(component);
            // Passing false keeps Awake from running, for windows and dialogs that the code under
            // test opens later.
            go.SetActive(active);
            return component;
        }

        private static string Text(object target, string field) => Get<TextMeshProUGUI>(target, field).text;

        /// <summary>
        /// Expected distance text: the formatted number followed directly by the localized meters
        /// unit, with no separator, matching what the UI builds.
        /// </summary>
        private static string Meters(int value) => value.FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");

        /// <summary>The menu scene's shared objects; sounds off, so no audio source is needed.</summary>
        private static void AddMenuScene()
        {
            // Sound is turned off before AudioController wakes.
            GamePreferences.Instance.SetSoundToggle(false);
            Make<AudioController>();
            Make<CoinCounter>();
            Make<AdManager>();
            // The router's highlight sprite is what Highlighted compares a row's background
            // against.
            Make<LeaderboardRouter>(wire: r => Set(r, "_backgroundHighlight", Resources.Load<Sprite>("highlight")));
        }

        private static T NewWindow<T>(LeaderboardDisplay row, Action<T> wire = null) where T : BaseLeaderboardWindow
        {
            // Windows start inactive; Open or a level press activates them.
            return Make<T>(false, w =>
            {
                // The loading indicator is a game type that Make leaves empty, so it is set here.
                Set(w, "_loadingIndicator", Make<LoadingIndicator>());
                // The list spawns copies of the given row; that row stays outside the list and is
                // never counted by Rows.
                Get<LoopVerticalScrollRect>(w, "_list").prefab = row.gameObject;
                wire?.Invoke(w);
            });
        }

        /// <summary>
        /// Only spawned rows under the list are found, in hierarchy order, so index 0 is the top of
        /// the board.
        /// </summary>
        private static LeaderboardDisplay[] Rows(BaseLeaderboardWindow window) => Get<LoopVerticalScrollRect>(window, "_list").GetComponentsInChildren<LeaderboardDisplay>();

        private static string Key(object target, string field) => Get<UILocalization>(target, field).Key;

        private static string Flag(LeaderboardDisplay row) => Get<Image>(row, "countryFlagImageField").sprite.name;

        /// <summary>
        /// A row counts as the player's own when its background uses the router's highlight sprite.
        /// </summary>
        private static bool Highlighted(LeaderboardDisplay row) => Get<Image>(row, "backgroundImageField").sprite == LeaderboardRouter.Instance._BackgroundHighlight;

        private static AdventureLevel NewLevel(ELevel level, int cost, LevelUnlockDialog dialog, LevelLeaderboardWindow board = null, bool inDevelopment = false)
        {
            // All level fields are set before Awake; board is null for levels that have no
            // leaderboard.
            return Make<AdventureLevel>(wire: l => (l.level, l.unlockCost, l.unlockDialog, l.leaderboard, l.isInDevelopment) = (level, cost, dialog, board, inDevelopment));
        }

        /// <summary>Player one (US) syncs 900 m on Italy by Jeep; a new device signs in as player two (DE) with 300 m by Quad.</summary>
        private void SignInWithRival()
        {
            // The rank answers expected later depend on the order here: the US player uploads
            // first, then a second account is created.
            var server = StartServer();
            SignIn(server);
            Upload(900, EVehicleType.Jeep);
            // Resetting the player loop and deleting all prefs simulates a new device, so the next
            // SignIn creates a second player rather than resuming the first.
            PlayerLoop.Reset();
            PlayerPrefs.DeleteAll();
            // The server hands DE to accounts created from here on.
            server.DefaultCountry = "DE";
            SignIn(server);
            Upload(300, EVehicleType.Quad);
        }

        private static void Upload(int best, EVehicleType vehicle)
        {
            // The best score is stored locally first, because SaveDataToCloud uploads local data.
            GamePreferences.Instance.SetPersonalBest(ELevel.Italy, vehicle, best);
            GamePreferences.Instance.SaveDataToCloud();
            // The rank request is queued behind the upload, so its callback shows that the upload
            // has finished.
            var answered = false;
            // Requests go one at a time: the rank answer comes after the upload.
            LeaderBoardsService.Instance.GetUserRank((rank, position) => answered = true);
            // Fails the test if no answer arrives.
            Assert.True(RunUntilReal(() => answered));
        }

        [Fact]
        public void ConnectionScreen_DotsUntilSignedIn_ThenMenuShowsRank()
        {
            // A free loopback address is taken, but no server listens there yet, so the launcher
            // connects to nothing.
            var url = GameServer.GameServerHost.FreeLoopbackUrl();
            AddLauncher(url);
            // A short run lets the launcher start before the menu objects are added.
            Run(0.1f);
            AddMenuScene();
            // Local progress is set before the menu is built so the menu reads these values.
            GamePreferences.Instance.SetPersonalBest(ELevel.Italy, EVehicleType.Jeep, 700);
            GamePreferences.Instance.SetDrivingExperienceForLevel(ELevel.Italy, 2500);
            // The menu starts hidden; the connection screen is wired to it so it can show it after
            // sign-in.
            var menu = Make<MainMenuDisplay>(false);
            var screen = Make<GameSparksConnectionVerificationDisplay>(wire: s => Set(s, "_mainMenuDisplay", menu));

            // No server answers yet: the dots keep cycling.
            var dots = new List<string>();
            // 140 ticks of 0.05 s give 7 simulated seconds, and a text is recorded only when it
            // changes, so the list holds the sequence of distinct dot states.
            for (var i = 0; i < 140; i++, PlayerLoop.Tick(0.05f))
                if (dots.LastOrDefault() != Text(screen, "_connectingDotsTextField")) dots.Add(Text(screen, "_connectingDotsTextField"));
            // Three growing states, then a wrap back to a single dot.
            Assert.Equal(new[] { ".", "..", "...", "." }, dots.Take(4));
            // With no server answering, the menu never appears.
            Assert.False(menu.gameObject.activeSelf);

            // Starting the server on the URL the launcher already targets lets the pending
            // connection succeed.
            StartServer(url);
            // As the only player on the server, the player ranks first.
            Assert.True(RunUntilReal(() => Text(menu, "_rankTextField") == "#1", 20f, 0.5f));
            Assert.Equal((ERank.Newbie.GetLocalizedName(), Meters(700), Meters(2500)),
                (Text(menu, "_rankTitleTextField"), Text(menu, "_highscoreTextField"), Text(menu, "_drivingExperienceTextField")));
            Assert.Equal(DataController.Instance.LoadRankIcon(ERank.Newbie).name, Get<Image>(menu, "_rankIconImageField").sprite.name);
        }

        [Fact]
        public void RankLeaderboard_RowsFromServer_FilterAndTabRefetch_Scroll()
        {
            SignInWithRival();
            AddMenuScene();
            var window = NewWindow<RankLeaderboardWindow>(Make<RankLeaderboardDisplay>());
            // The same indicator object set by NewWindow, read back to watch refetches.
            var loader = Get<LoadingIndicator>(window, "_loadingIndicator");

            window.Open();
            // Two rows: the rival and the player.
            Assert.True(RunUntilReal(() => Rows(window).Length == 2));
            // The rival's 900 m beats the player's 300 m, so the player's row is second, with
            // position 2.
            var own = Rows(window)[1];
            Assert.Equal(("2", GamePreferences.Instance.UserName), (Text(own, "leaderboardPositionTextField"), Text(own, "nicknameTextField")));
            Assert.True(Highlighted(own));
            Assert.Equal(ERank.The_Elite.GetLocalizedName(), Text(Rows(window)[0], "rankNameTextField"));
            // The rival is the US account from SignInWithRival.
            Assert.Equal(DataController.Instance.LoadCountryFlag("US").name, Flag(Rows(window)[0]));

            // My place scrolls to the player's row index, and top scrolls back to index 0.
            Get<Button>(window, "_myPlaceButton").onClick.Invoke();
            Assert.Equal(1, Get<LoopVerticalScrollRect>(window, "_list").ScrollTargetIndex);
            Get<Button>(window, "_topButton").onClick.Invoke();
            Assert.Equal(0, Get<LoopVerticalScrollRect>(window, "_list").ScrollTargetIndex);

            // VIP only (nobody is VIP: the own row alone), then the Local tab: each refetches behind the loader.
            Get<Button>(window, "_vipOnlyFilterButton").onClick.Invoke();
            // Right after the press the label key becomes "all_players" and the loader is already
            // showing, before any answer arrives.
            Assert.Equal(("all_players", true), (Key(window, "_vipOnlyFilterLocalization"), loader.gameObject.activeSelf));
            Assert.True(RunUntilReal(() => Rows(window).Length == 1 && !loader.gameObject.activeSelf));
            // Setting isOn fires the toggle's value-changed event, which starts the refetch.
            Get<Toggle>(window, "_localToggle").isOn = true;
            Assert.True(loader.gameObject.activeSelf);
            Assert.True(RunUntilReal(() => Rows(window).Length == 1 && !loader.gameObject.activeSelf));
            // Local without the filter: the rival of another country is left out; the own row has its flag.
            Get<Button>(window, "_vipOnlyFilterButton").onClick.Invoke();
            Assert.True(RunUntilReal(() => !loader.gameObject.activeSelf));
            // The single remaining row carries the DE flag of the signed-in player.
            Assert.Equal(DataController.Instance.LoadCountryFlag("DE").name, Flag(Assert.Single(Rows(window))));
        }

        [Fact]
        public void LevelLeaderboard_FromLevel_RankAndVehicleFilter_LockedOpensAsNewbie()
        {
            SignInWithRival();
            AddMenuScene();
            // Italy is unlocked, while Tundra costs 100 coins and stays locked.
            GamePreferences.Instance.UnlockLevel(ELevel.Italy);
            // The option prefab is a button with a localization child, so each option the filter
            // dialog builds has a label.
            var option = Add<Button>("option");
            Add<UILocalization>().transform.SetParent(option.transform);
            var filter = Make<VehicleFilterDialog>(false, d => Set(d, "_optionPrefab", option));
            var window = NewWindow<LevelLeaderboardWindow>(Make<LevelLeaderboardDisplay>(), w => Set(w, "_vehicleFilterDialog", filter));
            var italy = NewLevel(ELevel.Italy, 0, null, window);
            var tundra = NewLevel(ELevel.Tundra, 100, null, window);
            // A short run lets the levels and window finish waking.
            Run(0.1f);

            italy.OnLeaderboardPressed();
            // The window is not yet active straight after the press; rows arrive only after the
            // server answers.
            Assert.False(window.gameObject.activeSelf);
            Assert.True(RunUntilReal(() => Rows(window).Length == 2));
            // Second of two on the level: rank 1 + 1 * 15 / 2.
            Assert.Equal(ERank.Illegal_Street_Racer.GetLocalizationKey(), Key(window, "_rankTitleLocalization"));
            // The top row is the rival's Jeep run.
            Assert.Equal(EVehicleType.Jeep.GetLocalizedVehicleName(), Text(Rows(window)[0], "vehicleNameTextField"));

            // Filtered to quads, the player's 300 m lead.
            Get<Button>(window, "_vehicleFilterButton").onClick.Invoke();
            // All vehicles, Jeep, RallyCar, BTR, Quad...
            Get<Transform>(filter, "_optionsContainer").GetComponentsInChildren<Button>()[4].onClick.Invoke();
            // The filter label switches to the Quad name key before the refetch finishes.
            Assert.Equal("vehicle_name_Quad", Key(window, "_vehicleFilterLocalization"));
            // Once quads are filtered, the top row's vehicle becomes Quad: the player's 300 m.
            Assert.True(RunUntilReal(() => Rows(window).FirstOrDefault() is var row && row != null
                                           && Text(row, "vehicleNameTextField") == EVehicleType.Quad.GetLocalizedVehicleName()));
            Assert.True(Highlighted(Rows(window)[0]));

            // Pressing a locked level still opens the board, with the rank title falling back to
            // Newbie and the title set to Tundra.
            tundra.OnLeaderboardPressed();
            Assert.Equal(ERank.Newbie.GetLocalizationKey(), Key(window, "_rankTitleLocalization"));
            Assert.Equal(ELevel.Tundra.GetLocalizedName(), Text(window, "_titleTextField"));
        }

        [Fact]
        public void LevelSelect_States_BuyLevel_MissingCoins_OpenGarage()
        {
            SignIn(StartServer());
            AddMenuScene();
            // 800 coins: enough for Jungle's 500, not for Tundra's 5000.
            GamePreferences.Instance.SetCoins(800, null);
            GamePreferences.Instance.SetPersonalBest(ELevel.Jungle, EVehicleType.BTR, 1200);
            GamePreferences.Instance.SetDrivingExperienceForLevel(ELevel.Jungle, 5000);
            // The missing-coins dialog is a game type, so wire sets it.
            var dialog = Make<LevelUnlockDialog>(false, d => d.missingCoins = Make<MissingCoinsDialogue>(false));
            var jungle = NewLevel(ELevel.Jungle, 500, dialog);
            var tundra = NewLevel(ELevel.Tundra, 5000, dialog);
            var downhill = NewLevel(ELevel.Downhill, 0, dialog, inDevelopment: true);
            var header = Make<AdventureScreenHeader>();
            Run(0.1f);

            // Jungle starts locked; Downhill shows its in-development state instead of its locked
            // state.
            Assert.True(jungle.lockedState.activeSelf && !jungle.unlockedState.activeSelf && downhill.inDevelopmentState.activeSelf && !downhill.lockedState.activeSelf);
            // The cost text is white when affordable (500 ≤ 800) and red when not (5000 > 800).
            Assert.Equal((500.FormatToString(), Color.white, VariableReferences.redTextColor), (jungle.costText.text, jungle.costText.color, tundra.costText.color));
            // Jungle shows its 1200 m best, and the header shows the 5000 experience set for
            // Jungle.
            Assert.Equal((Meters(1200), Meters(5000)), (jungle._LevelBestScoreTextField.text, header.distanceText.text));
            // The icon is that of the BTR, the vehicle of the stored best.
            Assert.Equal(DataController.Instance.LoadVehicleIcon(EVehicleType.BTR).name, jungle._VehicleIconImageField.sprite.name);

            downhill.OnButtonPressed();
            // An in-development level opens the dialog with its in-development content instead of
            // purchase content.
            Assert.True(dialog.inDevelopmentContent.activeSelf && !dialog.purchaseContent.activeSelf);

            tundra.OnButtonPressed();
            // 5000 exceeds 800, so purchase opens the missing-coins dialog and the level stays
            // locked.
            dialog.OnPurchaseButtonPressed();
            Assert.True(dialog.missingCoins.gameObject.activeSelf && !GamePreferences.Instance.IsLevelUnlocked(ELevel.Tundra));

            jungle.OnButtonPressed();
            dialog.OnPurchaseButtonPressed();
            // 800 − 500 leaves 300 coins.
            Assert.Equal(300, GamePreferences.Instance.GetCoins());
            // A fresh UserState reads the unlock back, so the purchase was persisted.
            Assert.True(jungle.unlockedState.activeSelf && !jungle.lockedState.activeSelf && new UserState().UserUnlockedState.IsLevelUnlocked(ELevel.Jungle));

            // The state manager is added only now, so pressing the unlocked level selects it.
            Make<GameStateManager>();
            jungle.OnButtonPressed();
            Assert.Equal(ELevel.Jungle, GameStateManager.Instance.SelectedLevel);
        }

        [Fact]
        public void LeaderboardRow_PlaceholderDots_VehicleOnRealRows()
        {
            // Rows need only a user state, the authorization service and the router; no server is
            // started.
            NewUserState();
            Add<AuthorizationService>();
            Make<LeaderboardRouter>(wire: r => Set(r, "_backgroundOddColorField", Color.gray));
            var row = Make<LevelLeaderboardDisplay>();

            // Captures position, name, vehicle, flag visibility and VIP mark in one tuple.
            Func<object> shown = () => (Text(row, "leaderboardPositionTextField"), Text(row, "nicknameTextField"), Text(row, "vehicleNameTextField"),
                Get<Image>(row, "countryFlagImageField").enabled, Get<GameObject>(row, "vipImage").activeSelf);

            // Position 0 makes a placeholder: dots, no name or vehicle, hidden flag and VIP mark,
            // even though a vehicle is set.
            row.ScrollCellContent(new LeaderboardResponseItemMessage(0, 5, "DE", "Ann", 3, 40, true) { Vehicle = 1 });
            Assert.Equal(("...", "", "", false, false), shown());
            // The same data at position 3 shows as a real row; with no vehicle set, the vehicle
            // text stays empty.
            row.ScrollCellContent(new LeaderboardResponseItemMessage(3, 5, "DE", "Ann", 3, 40, true));
            Assert.Equal(("3", "Ann", "", true, true), shown());
            // Position 3 takes the odd background color set on the router.
            Assert.Equal(Color.gray, Get<Image>(row, "backgroundImageField").color);
        }

        private static Amplitude StartAnalytics()
        {
            // An ad manager is present before the tracker initializes.
            Make<AdManager>();
            // The SDK singleton outlives each test, so its recorded events, revenue and properties
            // are cleared first.
            var amplitude = Amplitude.Instance;
            amplitude.Events.Clear();
            amplitude.Revenue.Clear();
            amplitude.UserProperties.Clear();
            AnalyticsTracker.Initialize();
            return amplitude;
        }

        [Fact]
        public void Analytics_EventsWithUserProperties_PurchaseRevenue()
        {
            // User id 7 later appears as the user_id property.
            NewUserState().UserId = 7;
            var prices = ScriptableObject.CreateInstance<AnalyticsIAPUsdPrices>();
            // One priced item at 4.99, used by RegisterPurchase to compute revenue.
            prices.Prices = new[] { new AnalyticsIAPUsdPrice { IAP = EIAPItem.ConsumableGems2, Price = 4.99f } };
            Add<ScriptableObjectHolder>().AnalyticsIAPUsdPrices = prices;
            GamePreferences.Instance.SetCoins(250, null);
            // The last session was two days ago: a new playing day, the first session today.
            GamePreferences.SetLastPlayedUnixTimestamp(DateTimeUtils.ConvertDateTimeToUnixTimestamp(DateTime.UtcNow.AddDays(-2)));
            GamePreferences.SetUserDayPlaying(3);
            GamePreferences.SetUserSessionToday(4);
            GamePreferences.SetUserSessionTotal(10);

            var amplitude = StartAnalytics();
            // Day 3 → 4, today's sessions reset to 1, total 10 → 11, and the balance is 250.
            Assert.Equal(new object[] { 4, 1, 11, 250 }, new[] { "user_day_playing", "user_session_today", "user_session_total", "user_coin_balance" }.Select(k => amplitude.UserProperties[k]));

            // Going from 250 to 200 with reason "shop" sends a spent event with amount 50.
            GamePreferences.Instance.SetCoins(200, "shop");
            Assert.Equal(("economics_coins_spent", (object)50), (amplitude.Events.Last().Name, amplitude.Events.Last().Properties["amount"]));
            Assert.Equal((200, 7), (amplitude.UserProperties["user_coin_balance"], amplitude.UserProperties["user_id"]));
            Assert.Contains("AmplitudeTracker send event \"economics_coins_spent\" with params [ reason=shop amount=50 ]", _logs);

            // Two units of the same item give two revenue entries of quantity 1 at 4.99, and
            // totals of 2 purchases and 9.98.
            AnalyticsTracker.RegisterPurchase(new[] { EIAPItem.ConsumableGems2, EIAPItem.ConsumableGems2 });
            Assert.Equal(2, amplitude.Revenue.Count(r => (r.ProductId, r.Quantity, Math.Round(r.Price, 2)) == (EIAPItem.ConsumableGems2.GetKey(), 1, 4.99)));
            Assert.Equal((2, 9.98), (GamePreferences.GetUserNumberOfPurchases(), Math.Round(GamePreferences.GetUserTotalPurchaseValue(), 2)));

            // Only hills 1 and 2 have events; another number logs an error and sends nothing.
            var sent = amplitude.Events.Count;
            // The hill number 3 sends no event and logs an error instead.
            AnalyticsTracker.TutorialHillReached(3);
            Assert.Equal(sent, amplitude.Events.Count);
            Assert.Contains("Invalid hill number for TutorialHillReached: 3", _logs);

            // The next launch replaces the properties the SDK keeps.
            AnalyticsTracker.Initialize();
            Assert.Equal((4, 2, 12), (GamePreferences.GetUserDayPlaying(), GamePreferences.GetUserSessionToday(), GamePreferences.GetUserSessionTotal()));
            Assert.Equal(new object[] { 4, 2, 12, 7 }, new[] { "user_day_playing", "user_session_today", "user_session_total", "user_id" }.Select(k => amplitude.UserProperties[k]));
        }

        /// <summary>
        /// The service's device layer is the test implementation, which exposes scheduled
        /// notifications by id.
        /// </summary>
        private static SystemNotificationImpl Device(LocalNotificationService service) => (SystemNotificationImpl)Get<ISystemNotification>(service, "_systemNotification");

        /// <summary>
        /// Allows 2 seconds either way for time elapsed during the test.
        /// </summary>
        private static void AssertNear(DateTime expected, DateTime actual) => Assert.InRange((actual - expected).TotalSeconds, -2, 2);

        [Fact]
        public void Notifications_Scheduled_CancelledFiveSecondsBefore()
        {
            var state = NewUserState();
            var now = DateTime.UtcNow;
            // The gold chest starts unlocking now, the silver one is only purchased, and the
            // wooden one is ready in 3 s, too close to get a notification.
            var chests = new[] { (Chest.Type.chest_gold, Chest.ChestMeta.State.UNLOCKING, now), (Chest.Type.chest_silver, Chest.ChestMeta.State.PURCHASED, now),
                (Chest.Type.chest_wooden, Chest.ChestMeta.State.UNLOCKING, now.AddMinutes(-20).AddSeconds(3)) }; // the wooden one is ready in 3 s: too close
            for (var i = 0; i < chests.Length; i++)
                state.PurchasedChestState.RegisterChest(i, new Chest.ChestMeta { type = chests[i].Item1, state = chests[i].Item2, timeStamp = chests[i].Item3 });
            // The free chest becomes ready 10 s from now, so id 1 is due at now + 10 s.
            GamePreferences.Instance.UserFreeChestTime = now.AddHours(-6).AddSeconds(10);
            var service = Add<LocalNotificationService>();
            service.Initialize(state);
            // An earlier notification, id 99, is placed on the device and must not survive the
            // setup below.
            Device(service).ShowLocalNotification(99, "t", "old", null, 1000000);

            service.InitialSetupNotifications();

            var device = Device(service);
            // Ids 1, 3, 4 and 8 are always expected after setup.
            var expected = new List<int> { 1, 3, 4, 8 };
            // Id 2 is expected only while today's 21:00 local time is more than 5 s ahead.
            if ((DateTime.Today.AddHours(21) - DateTime.Now).TotalSeconds > 5) expected.Add(2);
            // Ids are compared after sorting, so the order of scheduling does not matter.
            Assert.Equal(expected.OrderBy(i => i), device.Scheduled.Keys.OrderBy(i => i));
            Assert.Equal(("local_notification_title", "local_notification_chest_ready"), (device.Scheduled[8].Title, device.Scheduled[8].Text));
            foreach (var (id, due) in new[] { (8, now.AddHours(8)), (3, now.AddHours(21)), (4, now.AddHours(113)), (1, now.AddSeconds(10)) })
                AssertNear(due, device.Scheduled[id].DueTime);

            // After 6 s, id 1 is 4 s from due and has been cancelled; id 8, hours away, remains.
            Run(6f, 0.5f);
            Assert.False(device.Scheduled.ContainsKey(1));
            Assert.True(device.Scheduled.ContainsKey(8));

            // A new schedule for an id stops the old one's pending cancel.
            service.FreeChestReadyNotification(now.AddHours(-6).AddSeconds(10));
            service.FreeChestReadyNotification(now.AddHours(-6).AddSeconds(60));
            // At 10 s the first schedule's cancel would have fired; the id is still present.
            Run(10f, 0.5f);
            Assert.True(device.Scheduled.ContainsKey(1));
            // Well past 55 s, the new schedule's cancel, 5 s before its due time, has removed it.
            Run(50f, 0.5f);
            Assert.False(device.Scheduled.ContainsKey(1));
        }
    }
}
