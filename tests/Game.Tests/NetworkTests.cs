/*
 * Exercises the client networking layer against a local game server that each test starts: message
 * serialization, the sign-in sequence, token expiry and re-authentication, reconnection, cloud
 * save upload and download, and the offline request queue. Each test starts a server, drives
 * frames through the base class helpers and reads private service state through reflection, such
 * as the CruidService data key and the GamePreferences user state. Sign-in progress is observed
 * through Application.logMessageReceived, so the tests depend on the exact log text the services
 * write. Every handler is removed in a finally block so that later tests see no leftover
 * listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using GameServer;
using Services.Authorization;
using Services.Cruid;
using Services.LeaderBoards;
using Services.NetworkLayer;
using Transport.Messages.Common;
using Transport.Messages.Model.User;
using Transport.Messages.Requests.Authorization;
using Transport.Messages.Responses.Authorization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 1 to 4: messages, sign-in, cloud save and the offline queue, against the server stand-in.</summary>
    public class NetworkTests : GameTest
    {
        /// <summary>
        /// Covers every type in the serializer's private knownTypes array, so a newly registered
        /// message type is tested without editing this test.
        /// </summary>
        [Fact]
        public void EveryKnownMessageRoundTripsAndAnUnknownKeyGivesNull()
        {
            var serializator = new PBSerializator();
            // If the static field is renamed, GetField returns null and GetValue throws, which
            // fails the test rather than passing it with no types.
            var knownTypes = (Type[])typeof(PBSerializator).GetField("knownTypes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            foreach (var type in knownTypes)
            {
                // With seed 1, the first int property gets 3 and a later one 6, so no property
                // holds its default and a dropped field shows up as a mismatch.
                var message = Filled(type, 1);
                var stream = new MemoryStream();
                serializator.Serialize(stream, message);
                // The stream must be rewound after writing, or Deserialize would start reading at
                // the end of the data.
                stream.Position = 0;
                var copy = serializator.Deserialize(stream, null, type);
                AssertSame(message, copy, type.Name);
            }

            // Looks up the private overload that takes an int key, an object and a ProtoReader, so
            // an unknown key can be fed in directly.
            var deserialize = typeof(PBSerializator).GetMethod("Deserialize", BindingFlags.NonPublic | BindingFlags.Instance, null,
                new[] { typeof(int), typeof(object), typeof(ProtoBuf.ProtoReader) }, null);
            // knownTypes.Length is passed as a key that the test treats as unknown, with null for
            // the reader. The call must return null without touching the reader.
            Assert.Null(deserialize.Invoke(serializator, new object[] { knownTypes.Length, null, null }));
        }

        [Fact]
        public void TheStartSignsInAndSyncs()
        {
            var server = StartServer();
            // Set before sign-in, so it is the country the server hands out when the client asks
            // for one.
            server.DefaultCountry = "DE";
            var steps = new List<string>();
            // Subscribed before SignIn so that the first step is captured. The finally block
            // unsubscribes even if SignIn throws.
            Application.logMessageReceived += OnLog;
            try
            {
                SignIn(server);
            }
            finally
            {
                Application.logMessageReceived -= OnLog;
            }

            // The order matters as well as the set: authorization, then the remote model status,
            // then Finish.
            Assert.Equal(new[] { "ServerAuthorization", "GetRemoteModelStatus", "Finish" }, steps);
            Assert.True(AuthorizationService.Instance.Authenticated);
            // A freshly started server is expected to give id 1 to its first account.
            Assert.Equal(1, AuthorizationService.Instance.UserId);
            // An unknown country is asked of the server.
            Assert.Equal("DE", UserStateOfGame().Country);

            void OnLog(string text, string stackTrace, LogType type)
            {
                // Only log lines with this exact prefix count as steps. The prefix is cut off so
                // that the list holds just the step names.
                if (text.StartsWith("Authorization: "))
                    steps.Add(text.Substring("Authorization: ".Length));
            }
        }

        [Fact]
        public void AFailedCountryRequestStillFinishesTheSignIn()
        {
            var server = StartServer();
            // The session ends between the status answer and the country request.
            Application.LogCallback expire = (text, stackTrace, type) =>
            {
                // Matches the log line written when the status response arrives, so the tokens
                // expire before the country request is sent.
                if (text.Contains("receive response from " + RequestUrlConsts.CRUID_STATUS))
                    server.ExpireTokens();
            };
            Application.logMessageReceived += expire;
            try
            {
                SignIn(server);
            }
            finally
            {
                Application.logMessageReceived -= expire;
            }
            // The rejected country request leaves the country unset, yet SignIn still returns.
            Assert.Null(UserStateOfGame().Country);
        }

        [Fact]
        public void ARejectedTokenDropsItAndSignsInAgainAfterTheWait()
        {
            var server = StartServer();
            SignIn(server);
            var token = NetworkService.Instance.AccessToken;
            // The next authenticated request is refused by the server.
            server.ExpireTokens();

            ERank? rank = null;
            LeaderBoardsService.Instance.GetUserRank((r, position) => rank = r);
            // The refused leaderboard request clears the token, and its callback never runs.
            Assert.True(RunUntilReal(() => NetworkService.Instance.AccessToken == null));
            Assert.Null(rank);
            // Signs in again only after 60 s of game time.
            Run(59f, 1f);
            // Still signed out, because the re-sign-in waits for game time, not real time.
            Assert.False(AuthorizationService.Instance.Authenticated);
            Assert.True(RunUntilReal(() => AuthorizationService.Instance.Authenticated, 10f, 1f));
            // Signing in again yields a new token, not the expired one.
            Assert.NotEqual(token, NetworkService.Instance.AccessToken);
        }

        [Fact]
        public void ARestoredConnectionSignsIn()
        {
            // Nothing listens on this URL yet, so every request to it fails.
            var url = GameServerHost.FreeLoopbackUrl();
            var launcher = AddLauncher(url);
            // No server: the attempt ends, the service goes offline and checks the connection every 30 s.
            Assert.True(RunUntilReal(() => launcher.Progress == EAuthorizationProgress.Finish));
            Assert.False(AuthorizationService.Instance.Authenticated);

            // A server on the same URL makes the next periodic connection check succeed.
            StartServer(url);
            Assert.True(RunUntilReal(() => AuthorizationService.Instance.Authenticated, 10f, 1f));
        }

        [Fact]
        public void CloudSaveUploadsAndANewerServerModelReplacesTheLocalOne()
        {
            var server = StartServer();
            SignIn(server);
            var deviceUid = GamePreferences.Instance.DeviceUID;
            GamePreferences.Instance.AddCoins(700, "test");
            GamePreferences.Instance.SaveDataToCloud();
            // A non-empty data key means the server accepted the upload and returned its key.
            Assert.True(RunUntilReal(() => !string.IsNullOrEmpty(DataKey())));
            var uploadedKey = DataKey();
            // Read after the upload, so it includes the 700 added above on top of the starting
            // coins.
            var coins = GamePreferences.Instance.GetCoins();

            // The same account on a fresh device: the server's model is newer than the empty local one.
            UnityEngine.StandIn.PlayerLoop.Reset();
            // Clears all local data, but the device UID is written back to secure prefs so that
            // the server links this device to the same account.
            PlayerPrefs.DeleteAll();
            SecPlayerPrefs.SecurePlayerPrefs.SetString("device_uid", deviceUid);
            SignIn(server);

            // Coins and key now come from the downloaded model, not from the emptied local state.
            Assert.Equal(coins, GamePreferences.Instance.GetCoins());
            Assert.Equal(uploadedKey, DataKey());
            // The same account is recognised, so the user id stays 1.
            Assert.Equal(1, UserStateOfGame().UserId);
            // The download keeps the country the server gave the user.
            Assert.Equal("US", UserStateOfGame().Country);
        }

        [Fact]
        public void AFailedOrRefusedUploadMarksTheStateDirty()
        {
            var server = StartServer();
            SignIn(server);
            var keyBefore = DataKey();
            // The upload below is refused because the token has expired.
            server.ExpireTokens();

            GamePreferences.Instance.AddCoins(50, "test");
            GamePreferences.Instance.SaveDataToCloud();
            // The refusal clears the token, and the key stays the same because nothing was stored.
            Assert.True(RunUntilReal(() => NetworkService.Instance.AccessToken == null));
            Assert.Equal(keyBefore, DataKey());

            // Once re-signed in, a new save goes through and the server gives a new key.
            Assert.True(RunUntilReal(() => AuthorizationService.Instance.Authenticated, 10f, 1f));
            GamePreferences.Instance.SaveDataToCloud();
            Assert.True(RunUntilReal(() => DataKey() != keyBefore));

            // Another device of the user uploads: this device's key is old now, and its upload is refused.
            var body = new MemoryStream();
            // An empty state sent with the client's current key is accepted as based on the latest
            // model, which moves the server's key on.
            new PBSerializator().Serialize(body, new UserTransferMessage(new UserStateMessage(), DataKey()));
            var upload = new HttpRequestMessage(HttpMethod.Post, server.Url + RequestUrlConsts.CRUID_SET) { Content = new ByteArrayContent(body.ToArray()) };
            // The server reads the token from the "accessToken" header.
            upload.Headers.Add("accessToken", NetworkService.Instance.AccessToken);
            // EnsureSuccessStatusCode throws if the server refused, so the setup can't pass
            // silently.
            new HttpClient().Send(upload).EnsureSuccessStatusCode();
            // DataKey reads the client's field, which the manual upload did not change, so this is
            // the client's now outdated key.
            var keyNow = DataKey();
            GamePreferences.Instance.AddCoins(50, "test");
            GamePreferences.Instance.SaveDataToCloud();
            // The upload is finished once _requestSend goes back to false, whatever its outcome.
            Assert.True(RunUntilReal(() => !Get<bool>(CruidService.Instance, "_requestSend")));
            Assert.Equal(keyNow, DataKey());
            // The refused upload leaves the model flagged as changed, so a later save sends it
            // again.
            Assert.True(UserStateOfGame().GetModelWasChangedAndReset());
        }

        [Fact]
        public void OfflineQueueAnswersDefaultsAndWaitsForTheConnectionCheck()
        {
            var url = GameServerHost.FreeLoopbackUrl();
            var service = Add<NetworkService>();
            service.ServerUrl = url;
            // The connection check also points at the empty URL, so the service stays offline
            // until a server starts there.
            service.CheckInternetConnectionUrl = url;
            var answers = new List<string>();
            var restored = false;
            service.OnConnectionRestored += () => restored = true;

            // Request a carries a default factory, so its success callback gets the default
            // message instead of an error.
            service.SendRequest<AuthorizationResponseMessage>(RequestUrlConsts.AUTHENTICATION, Request("a"),
                r => answers.Add("default"), () => answers.Add("error"), () => new AuthorizationResponseMessage());
            // Request b has no default. It is queued, and neither callback runs while offline.
            service.SendRequest<AuthorizationResponseMessage>(RequestUrlConsts.AUTHENTICATION, Request("b"),
                r => answers.Add("b" + r.UserId), () => answers.Add("error b"));
            // Only a is answered. b is still waiting, not failed.
            Assert.True(RunUntilReal(() => answers.Count == 1));
            Assert.Equal("default", answers[0]);

            // Offline: a request with a default is answered at once; one without is dropped.
            service.SendRequest<IntMessage>(RequestUrlConsts.SYSTEM_COMMERCIAL_BREAK_TIMEOUT, null, m => answers.Add("timeout " + m.Value), null, () => new IntMessage(180));
            service.SendRequest<AuthorizationResponseMessage>(RequestUrlConsts.AUTHENTICATION, Request("c"), r => answers.Add("c"));
            // Checked without running any frames: an offline request with a default is answered
            // synchronously, inside SendRequest.
            Assert.Equal("timeout 180", answers[1]);

            StartServer(url);
            // 20 s is not enough time for the periodic connection check, so the connection is not
            // yet seen as restored.
            Run(20f, 1f);
            Assert.False(restored);
            Assert.True(RunUntilReal(() => restored, 10f, 1f));

            // The queued request waited and goes out now; requests keep their order, one at a time.
            service.SendRequest<AuthorizationResponseMessage>(RequestUrlConsts.AUTHENTICATION, Request("d"), r => answers.Add("d" + r.UserId));
            service.SendRequest<AuthorizationResponseMessage>(RequestUrlConsts.AUTHENTICATION, Request("e"), r => answers.Add("e" + r.UserId));
            Assert.True(RunUntilReal(() => answers.Count == 5));
            // "b1", "d2" and "e3" show b went first and got user id 1, then d and e each created
            // the next account. c is absent because it was dropped.
            Assert.Equal(new[] { "default", "timeout 180", "b1", "d2", "e3" }, answers);
        }

        /// <summary>
        /// Each distinct device string creates a separate anonymous account on the server.
        /// </summary>
        private static AuthorizationRequestMessage Request(string device) => new AuthorizationRequestMessage((int)EAccountType.AnonymousAccount, null, device);

        /// <summary>
        /// Reads the key of the server model that the client last synced with.
        /// </summary>
        private static string DataKey() => Get<string>(CruidService.Instance, "_serverDataKey");

        private static UserState UserStateOfGame() => Get<UserState>(GamePreferences.Instance, "_userState");

        /// <summary>A message of the type with every property set to a value that is not its default.</summary>
        private static object Filled(Type type, int seed)
        {
            // Needs a public parameterless constructor on every message type and on every nested
            // message type.
            var message = Activator.CreateInstance(type);
            // Only writable properties are filled, and AssertSame compares the same set.
            foreach (var property in type.GetProperties().Where(p => p.CanWrite))
            {
                var t = property.PropertyType;
                var inner = Nullable.GetUnderlyingType(t) ?? t;
                object value;
                // seed++ gives each int a different non-zero value as long as seed starts at 1 or
                // above.
                if (inner == typeof(int)) value = seed++ * 3;
                else if (inner == typeof(long)) value = (1L << 40) + seed++;
                else if (inner == typeof(bool)) value = true;
                else if (inner == typeof(string)) value = "s" + seed++;
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(t);
                    list.Add(Filled(t.GetGenericArguments()[0], seed += 20));
                    value = list;
                }
                else value = Filled(t, seed += 50);
                property.SetValue(message, value);
            }
            return message;
        }

        /// <summary>
        /// Compares recursively by property, and path names the failing property, for example
        /// "Type.List.Name".
        /// </summary>
        private static void AssertSame(object expected, object actual, string path)
        {
            Assert.NotNull(actual);
            foreach (var property in expected.GetType().GetProperties().Where(p => p.CanWrite))
            {
                var e = property.GetValue(expected);
                var a = property.GetValue(actual);
                // Lists must match in count and then element by element, in order.
                if (e is IList list)
                {
                    Assert.Equal(list.Count, ((IList)a).Count);
                    for (var i = 0; i < list.Count; i++)
                        AssertSame(list[i], ((IList)a)[i], path + "." + property.Name);
                }
                else if (e != null && !(e is string) && !e.GetType().IsValueType)
                    AssertSame(e, a, path + "." + property.Name);
                else
                    Assert.True(Equals(e, a), $"{path}.{property.Name}: {e} != {a}");
            }
        }
    }
}
