/*
 * Checks the driver's-licence naming dialog, the settings dialog, language-driven label fonts,
 * formatting and spawn helpers, the coin, gem and ticket counters, and the missing-currency and
 * VIP dialogs. Each test builds its scene objects in code, fills private fields through Set,
 * advances game time with Run, and then asserts on GamePreferences, widget state and analytics
 * lines found in the recorded log. Tests that touch the player's balance or settings call
 * NewUserState (or SignIn) first, so GamePreferences.Instance reflects only that test's writes.
 * The only static switch a test flips, AppStore.PaysPurchases, is turned off again in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics.UserData;
using Billing;
using ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using ZaldeTra.Localization;

namespace Game.Tests
{
    /// <summary>Driver's licence (21), settings (22), localized texts and fonts (27), small library calls (28), and the shared pieces they rest on.</summary>
    public class SharedTests : GameTest
    {
        /// <summary>
        /// Turns paying purchases off before the base teardown, so a test that enabled
        /// AppStore.PaysPurchases cannot leave later tests with purchases that succeed.
        /// </summary>
        public override void Dispose()
        {
            AppStore.PaysPurchases = false;
            base.Dispose();
        }

        /// <summary>
        /// Re-reads the engine's recorded log on every enumeration. Analytics events are matched by
        /// substring, for example a line holding "economics_coins_spent" together with
        /// "reason=upgrade_rollcage_Jeep amount=40".
        /// </summary>
        private static IEnumerable<string> Logged => UnityEngine.StandIn.Record.Logs.Select(l => l.Message);

        /// <summary>
        /// Returns a bare TextMeshProUGUI on its own new GameObject, which serves as every label a
        /// dialog writes into.
        /// </summary>
        private static TextMeshProUGUI Text() => new GameObject().AddComponent<TextMeshProUGUI>();

        /// <summary>
        /// Builds an AudioController whose private sound and music sources are assigned by
        /// reflection. Tests read the sound source's played one-shots to count button clicks and
        /// the music source's mute flag to see the music toggle.
        /// </summary>
        private static AudioController Audio()
        {
            var audio = Add<AudioController>();
            Set(audio, "_soundSource", audio.gameObject.AddComponent<AudioSource>());
            Set(audio, "_musicSource", audio.gameObject.AddComponent<AudioSource>());
            return audio;
        }

        /// <summary>
        /// Builds a toggle button of type T and gives it a child object named "on" as its private
        /// toggle. Tests read that child's activeSelf as the switch's on/off state. isMusic is only
        /// applied to VolumeToggleButton, so the same helper serves the music, sound and FPS
        /// switches.
        /// </summary>
        private static T Switch<T>(bool isMusic = false) where T : Component
        {
            var button = Add<T>();
            var toggle = new GameObject("on");
            toggle.transform.SetParent(button.transform);
            Set(button, "toggle", toggle);
            if (button is VolumeToggleButton volume) volume.isMusic = isMusic;
            return button;
        }

        [Fact]
        public void DriversLicence_DefaultNameRulesAndSave()
        {
            var user = NewUserState();
            // An unrecognised country code must still produce a flag sprite once the dialogue is
            // shown.
            user.Country = "unknown";
            Audio();
            var dialogue = Add<DriversLicenseDialogue>();
            dialogue.gameObject.AddComponent<CountryLanguageResolver>();
            dialogue.input = Add<TMP_InputField>();
            dialogue.hintText = Text();
            dialogue.wrongNameColor = Color.red;
            dialogue._flagIconImageField = Add<Image>();

            // Show must pre-fill the field with "Driver" plus three digits from 100 to 999, and
            // must store that name as UserName straight away.
            dialogue.Show();
            Assert.NotNull(dialogue._flagIconImageField.sprite);
            Assert.Equal("Enter your name", dialogue.hintText.text);
            Assert.Matches("^Driver[1-9][0-9]{2}$", dialogue.input.text);
            Assert.Equal(dialogue.input.text, GamePreferences.Instance.UserName);
            Run(0.5f);

            var defaultName = dialogue.input.text;
            // Two refused inputs: non-Latin characters, and whitespace only. Each turns the hint
            // red, leaves the field holding the trimmed text (the blank one becomes empty), and
            // keeps the default name saved.
            foreach (var refused in new[] { "司机", "   " })
            {
                dialogue.input.text = refused;
                dialogue.OnContinuePressed();
                Assert.Equal(Color.red, dialogue.hintText.color);
                Assert.Equal(refused.Trim(), dialogue.input.text);
                Assert.Equal(defaultName, GamePreferences.Instance.UserName);
            }

            // An accepted name is trimmed before it is saved, the hint goes back to translucent
            // black, and half a second later the dialogue has deactivated itself.
            dialogue.input.text = "  Max Power ";
            dialogue.OnContinuePressed();
            Assert.Equal("Max Power", GamePreferences.Instance.UserName);
            Assert.Equal(new Color(0f, 0f, 0f, 0.35f), dialogue.hintText.color);
            Run(0.5f);
            Assert.False(dialogue.gameObject.activeSelf);
        }

        [Fact]
        public void Settings_VersionTogglesFpsIdMailExitAndOneLogViewer()
        {
            var user = NewUserState();
            // This ID must appear both as "ID: 4711" in the dialogue and in the support mail body.
            user.UserId = 4711;
            var audio = Audio();
            Set(audio, "_buttonClick", AudioClip.Create("click", 1, 1, 44100, false));
            // The one-shot list is held by reference, so its count grows as clicks play.
            var clicks = Get<AudioSource>(audio, "_soundSource").playedOneShots;
            var fpsText = Text();
            Set(Add<FPSCounter>(), "_fpsText", fpsText);
            // The reporter prefab uses its own text component as the log text. OnShowReporter
            // instantiates it.
            var prefab = Prefab.Create("reporter", typeof(Reporter), typeof(TextMeshProUGUI), typeof(ReporterGUI));
            Set(prefab.GetComponent<Reporter>(), "_logText", prefab.GetComponent<TextMeshProUGUI>());
            var settings = Add<SettingsDialogue>();
            // Starting with isReporterInstantiated false means the first OnShowReporter creates a
            // reporter.
            Set(settings, "isReporterInstantiated", false);
            settings.reporterPrefab = prefab;
            settings.gameVersionText = Text();
            settings.shortCodeText = Text();
            settings.musicToggle = Switch<VolumeToggleButton>(true);
            settings.soundToggle = Switch<VolumeToggleButton>();
            settings.fpsToggle = Switch<SettingsToggle>();
            var account = Add<SettingsConnectAccount>();
            account.stateText = Text();
            account.disconnectedColor = Color.gray;
            // Before Show, the FPS text must start hidden, and the account widget reads
            // "unavailable" because no account service is set up.
            Run(0.1f);
            Assert.False(fpsText.gameObject.activeSelf);
            Assert.Equal("unavailable", account.stateText.text);

            settings.Show();
            Assert.Equal(Application.version, settings.gameVersionText.text);
            Assert.Equal("ID: 4711", settings.shortCodeText.text);
            Assert.True(settings.musicToggle.toggle.activeSelf);
            Assert.False(settings.fpsToggle.toggle.activeSelf);

            settings.musicToggle.OnButtonPressed();
            Assert.True(Get<AudioSource>(audio, "_musicSource").mute);
            // The click count is taken after the music toggle's own click, as the baseline for the
            // sound toggle checks.
            var clicked = clicks.Count;
            // Sound off: its own click is silent; on again: heard.
            settings.soundToggle.OnButtonPressed();
            Assert.Equal(clicked, clicks.Count);
            settings.soundToggle.OnButtonPressed();
            Assert.Equal(clicked + 1, clicks.Count);
            // With FPS display on, one second of game time is enough for the counter to write a
            // reading ending in " FPS".
            settings.OnToggleFpsDisplay();
            Assert.True(fpsText.gameObject.activeSelf);
            Run(1f);
            Assert.EndsWith(" FPS", fpsText.text);
            settings.Hide();
            Run(0.5f);
            // A new user state between Hide and Show: the second Show must read music off, sound
            // on and FPS on, so the toggle choices are kept across a state reload.
            NewUserState();
            settings.Show();
            Assert.False(settings.musicToggle.toggle.activeSelf);
            Assert.True(settings.soundToggle.toggle.activeSelf);
            Assert.True(settings.fpsToggle.toggle.activeSelf);
            settings.OnToggleFpsDisplay();
            Assert.False(fpsText.gameObject.activeSelf);

            // The subject and body are percent-encoded. The comparison ignores case because the
            // hex digits of an escape such as %3a may be written in either case.
            settings.ContactSupport();
            Assert.Equal("mailto:support@publisher.example?subject=Adventure%20Racing%20Game%20-%20Feedback%20%26%20Suggestions&body=Player%20ID%3a%204711",
                Application.lastOpenedURL, ignoreCase: true);
            settings.OnExitGame();
            Assert.True(Application.quitRequested);

            // Pressing twice must still leave exactly one Reporter in the scene.
            settings.OnShowReporter();
            settings.OnShowReporter();
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Reporter>());
            // After a short run, the viewer's text ends with the message prefixed by "Log: ".
            Debug.Log("shown in the viewer");
            Run(0.1f);
            Assert.EndsWith("Log: shown in the viewer", UnityEngine.Object.FindObjectOfType<Reporter>().GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void LocalizedTextsAndFontsFollowTheLanguage()
        {
            // Two separate font assets, so Assert.Same can tell which one the label received.
            var language = Add<LanguageManager>();
            language.fontEn = ScriptableObject.CreateInstance<TMP_FontAsset>();
            language.fontRu = ScriptableObject.CreateInstance<TMP_FontAsset>();
            var label = Text();
            label.gameObject.AddComponent<LocalizationResponder>();
            // Setting Key on UILocalization writes the localized text, and the responder on the
            // same object applies the current language's font.
            var localization = label.gameObject.AddComponent<UILocalization>();
            try
            {
                localization.Key = "vip_only";
                Assert.Equal("VIP only", label.text);
                Assert.Same(language.fontEn, label.font);

                // Switching to Russian must swap the font of the existing label. The asserted text
                // is unchanged.
                language.SetLanguage("Russian");
                Assert.Same(language.fontRu, label.font);
                Assert.Equal("VIP only", label.text);
            }
            finally
            {
                // Restoring English in finally keeps a failing assertion from leaving Russian
                // selected for other tests.
                language.SetLanguage("English");
            }
            Assert.Same(language.fontEn, label.font);
        }

        [Fact]
        public void SmallLibraryCalls()
        {
            // Thousands are grouped with spaces for both int and long. A float of 0.5 prints as
            // ".50", with no leading zero.
            Assert.Equal("1 234 567", 1234567.ToCurrencyString());
            Assert.Equal("9 876 543 210", 9876543210L.ToCurrencyString());
            Assert.Equal(".50", 0.5f.ToCurrencyString());

            var array = new[] { 1, 2, 3, 4, 5 };
            // ToElementsString prints the type name and a colon, then each element as "{value\n}"
            // on its own line. A limit of 3 stops after the third element and appends "...", and a
            // limit equal to the length gives the full form.
            Assert.Equal("System.Int32[]:\n{1\n}\n{2\n}\n{3\n}\n{4\n}\n{5\n}", array.ToElementsString());
            Assert.Equal("System.Int32[]:\n{1\n}\n{2\n}\n{3\n}...", array.ToElementsString(3));
            Assert.Equal(array.ToElementsString(), array.ToElementsString(5));

            var strategy = ScriptableObject.CreateInstance<DefaultSpawnStrategy>();
            GameObject first = new GameObject("first"), second = new GameObject("second");
            Set(strategy, "_spawnPrefabs", new[] { first, second });
            // With two prefabs, indices 0, 1 and 2 give the first and indices 3 and above give the
            // second. Index 4 is skipped.
            Assert.Equal(new[] { first, first, first, second, second, second, second },
                new[] { 0, 1, 2, 3, 5, 6, 7 }.Select(strategy.GetSpawnPrefab));

            var parent = new GameObject("parent").transform;
            var children = Enumerable.Range(0, 3).Select(i => new GameObject("child" + i)).ToArray();
            foreach (var child in children) child.transform.SetParent(parent);
            // Destroying children takes effect only after time advances, hence the Run before
            // checking. Destroyed objects then compare equal to null under Unity's object
            // equality.
            parent.DestroyChildren();
            Run(0.05f);
            Assert.Equal(0, parent.childCount);
            Assert.All(children, child => Assert.True(child == null));

            // Only the flag key and the nickname are printed. The third constructor argument does
            // not appear.
            Assert.Equal("PlayerData: \n\tCountryFlagKey - DE\n\tNickname - Max", new PlayerData("DE", "Max", "42").ToString());

            // The flag and rank icon are fetched on first access and cached. After the key and
            // rank change, the same objects come back.
            var row = new RankLeaderboardData { CountryFlagKey = "DE", Rank = ERank.Newbie };
            var flag = row._CountryFlag;
            var icon = row._RankIcon;
            Assert.Contains("DE", flag.name);
            Assert.Contains("Newbie", icon.name);
            row.CountryFlagKey = "FR";
            row.Rank = ERank.The_Elite;
            Assert.Same(flag, row._CountryFlag);
            Assert.Same(icon, row._RankIcon);
        }

        [Fact]
        public void Counters_CheckAndSpendWithReasons()
        {
            NewUserState();
            var coins = Add<CoinCounter>();
            var tickets = Add<TicketCounter>();
            // Starting balances for the counters: 100 coins, 50 gems, 5 tickets.
            GamePreferences.Instance.SetCoins(100, null);
            GamePreferences.Instance.SetGems(50, null);
            GamePreferences.Instance.SetTickets(5);

            // Exactly the balance is affordable and one more is not. GetMissingCoins(101) returns
            // the shortfall of 1, and 0 when the balance is enough.
            Assert.True(coins.CanPurchaseWithCoins(100));
            Assert.False(coins.CanPurchaseWithCoins(101));
            Assert.Equal(1, coins.GetMissingCoins(101));
            Assert.Equal(0, coins.GetMissingCoins(100));
            // A refused purchase returns false and leaves 100 coins. The accepted one of 40 leaves
            // 60 and logs the spend with its reason.
            Assert.False(coins.CoinPurchase(101, "upgrade_rollcage_Jeep"));
            Assert.Equal(100, GamePreferences.Instance.GetCoins());
            Assert.True(coins.CoinPurchase(40, "upgrade_rollcage_Jeep"));
            Assert.Equal(60, GamePreferences.Instance.GetCoins());
            Assert.Contains(Logged, l => l.Contains("economics_coins_spent") && l.Contains("reason=upgrade_rollcage_Jeep amount=40"));

            Assert.True(coins.CanPurchaseWithGems(50));
            Assert.False(coins.CanPurchaseWithGems(51));
            // Spending 20 of 50 gems leaves 30, with a gems-spent line carrying the reason.
            coins.GemPurchase(20, "purchase_double_tickets");
            Assert.Equal(30, GamePreferences.Instance.GetGems());
            Assert.Contains(Logged, l => l.Contains("economics_gems_spent") && l.Contains("reason=purchase_double_tickets amount=20"));

            Assert.True(tickets.CanPurchase(5));
            Assert.False(tickets.CanPurchase(6));
            // Spending 3 of 5 tickets leaves 2.
            tickets.Purchase(3);
            Assert.Equal(2, GamePreferences.Instance.GetTickets());
        }

        /// <summary>
        /// Records dialog callbacks in call order, so the tests can assert both which callbacks
        /// fired and their order.
        /// </summary>
        private class Listener : MissingCoinsDialogue.MissingCoinsListener, MissingGemsDialogue.MissingGemsListener
        {
            public readonly List<string> Calls = new List<string>();
            public void OnCoinsPurchased() => Calls.Add("coins");
            public void OnMissingCoinsHide() => Calls.Add("coins hide");
            public void OnGemsPurchased() => Calls.Add("gems");
            public void OnMissingGemsShowingShop() => Calls.Add("shop");
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MissingDialogues_BuyOnlyWhenTheStorePays(bool paid)
        {
            // Paid: a signed-in game (cloud save, analytics) takes the VIP purchase.
            if (paid) SignIn(StartServer()); else NewUserState();
            // The audio controller is created before the dialogs so their button clicks have
            // sources to play on.
            Audio();
            GamePreferences.Instance.SetCoins(60, null);
            GamePreferences.Instance.SetGems(10, null);
            var listener = new Listener();
            var missingCoins = Add<MissingCoinsDialogue>();
            missingCoins.missingCoinsText = Text();
            var missingGems = Add<MissingGemsDialogue>();
            missingGems.missingGemsText = Text();
            // Set after sign-in and dialog creation, so only the purchase presses below see the
            // store's answer.
            AppStore.PaysPurchases = paid;

            // The coin dialog shows the 40 requested as is. The gem dialog shows the shortfall: 25
            // requested minus 10 held gives 15.
            missingCoins.Show(listener, 40, "upgrade_rollcage_Jeep");
            missingGems.Show(listener, 25, "purchase_double_tickets");
            Assert.Equal("40", missingCoins.missingCoinsText.text);
            Assert.Equal("15", missingGems.missingGemsText.text);
            Run(0.5f);
            missingCoins.OnPurchasePressed();
            missingGems.OnPurchasePressed();
            Run(0.5f);

            // When paid, the coins go 60 + 40 = 100 and the gems go 10 + 15 = 25, each logged with
            // its amount. Unpaid, both balances are unchanged.
            Assert.Equal(paid ? 100 : 60, GamePreferences.Instance.GetCoins());
            Assert.Equal(paid ? 25 : 10, GamePreferences.Instance.GetGems());
            Assert.Equal(paid, Logged.Any(l => l.Contains("economics_missingcoins_purchased") && l.Contains("reason=upgrade_rollcage_Jeep amount=40")));
            Assert.Equal(paid, Logged.Any(l => l.Contains("economics_missinggems_purchased") && l.Contains("reason=purchase_double_tickets amount=15")));
            // A paid coin purchase closes its dialog, and the listener hears coins then gems.
            // Unpaid, it stays open and hears nothing.
            Assert.Equal(!paid, missingCoins.gameObject.activeSelf);
            Assert.Equal(paid ? new[] { "coins", "gems" } : new string[0], listener.Calls);

            if (!paid)
            {
                // Closing and opening the shop are the only callbacks left in the unpaid case, and
                // they arrive in that order.
                missingCoins.OnClosePressed();
                missingGems.OnShowShopPressed();
                Assert.Equal(new[] { "coins hide", "shop" }, listener.Calls);
            }
            else
            {
                // The paid branch supplies a USD price for the VIP subscription and empty VIP
                // settings. GetUserTotalPurchaseValue then reports 9.99 after the purchase.
                var prices = ScriptableObject.CreateInstance<AnalyticsIAPUsdPrices>();
                prices.Prices = new[] { new AnalyticsIAPUsdPrice { IAP = EIAPItem.VipSubscription, Price = 9.99f } };
                var holder = Add<ScriptableObjectHolder>();
                holder.AnalyticsIAPUsdPrices = prices;
                holder.VipSettings = ScriptableObject.CreateInstance<VipPreferences>();
                holder.VipSettings.VipCostume = ScriptableObject.CreateInstance<PlayerCostumeSetting>();
                (holder.VipSettings.VipPaintJobs, holder.VipSettings.VipWheels) = (new VehiclePaintJobSetting[0], new VehicleWheelSetting[0]);
            }

            var vip = Add<VipDialog>();
            // Showing the offer always logs shop_vipoffer_shown with its location. Purchasing sets
            // UserVip and adds the price only when the store pays.
            vip.Show("double_tickets");
            vip.OnPurchasePressed();
            Assert.Equal(paid, GamePreferences.Instance.UserVip);
            Assert.Contains(Logged, l => l.Contains("shop_vipoffer_shown") && l.Contains("location=double_tickets"));
            Assert.Equal(paid, Logged.Any(l => l.Contains("shop_vipoffer_purchased")));
            Assert.Equal(paid ? 9.99f : 0f, GamePreferences.GetUserTotalPurchaseValue());
        }

        [Theory]
        [InlineData("vehicle_name_Quad", "Quad")]
        [InlineData("vehicle_name_quad", "Quad")]
        [InlineData("chest_gold", "Gold chest")]
        [InlineData("no_such_key", "no_such_key")]
        public void Localization_KeysIgnoreCaseAndAnUnknownKeyComesBack(string key, string text)
        {
            // Key lookup ignores case, and an unknown key is returned unchanged as its own text.
            Assert.Equal(text, LocalizationService.Instance.GetTextByKey(key));
        }

        [Fact]
        public void Localization_EveryEnumKeyHasItsText()
        {
            // Keys are collected from every rank's localization key, every chest type name, and
            // "vehicle_name_" plus every vehicle type. Because unknown keys echo back, a text
            // equal to its key means the text is missing.
            var keys = Enum.GetValues(typeof(ERank)).Cast<ERank>().Select(r => r.GetLocalizationKey())
                .Concat(Enum.GetNames(typeof(Chest.Type)))
                .Concat(Enum.GetNames(typeof(EVehicleType)).Select(v => "vehicle_name_" + v));
            Assert.All(keys, key => Assert.NotEqual(key, LocalizationService.Instance.GetTextByKey(key)));
            Assert.Equal("Downhill", ELevel.Downhill.GetLocalizedName());
            Assert.Equal("Police car", EVehicleType.PoliceCar.GetLocalizedVehicleName());
        }
    }
}
