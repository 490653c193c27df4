// Stand-in for the game's server: answers every path of RequestUrlConsts with the project's own messages, in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Transport.Messages.Common;
using Transport.Messages.Model.User;
using Transport.Messages.Requests.Authorization;
using Transport.Messages.Requests.Leaderboards;
using Transport.Messages.Responses.Authorization;
using Transport.Messages.Responses.Leaderboards;

namespace GameServer
{
    /// <summary>
    /// HttpListener on a loopback URL. Authentication gives each account a stable user id and a fresh token; every
    /// other path needs that token in the accessToken header and answers 401 with access_error_cause without it.
    /// </summary>
    public sealed class GameServerHost : IDisposable
    {
        private const int ClientShouldGetModelFromServer = 1;
        private const int ClientCanUploadModelToServer = 2;
        private const int RankCount = 15;

        private class User
        {
            public int Id;
            public string Token;
            public UserStateMessage State;
            public string DataKey = string.Empty;
            public string Country;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly PBSerializator _serializator = new PBSerializator();
        private readonly Dictionary<string, User> _usersByAccount = new Dictionary<string, User>();
        private readonly object _lock = new object();
        private Thread _thread;

        public GameServerHost(string url)
        {
            Url = url.TrimEnd('/');
            _listener.Prefixes.Add(Url + "/");
        }

        public string Url { get; }

        /// <summary>Country code given to each user when the server first sees them.</summary>
        public string DefaultCountry { get; set; } = "US";

        /// <summary>Seconds between two commercial breaks.</summary>
        public int CommercialBreakTimeout { get; set; } = 180;

        /// <summary>A loopback URL on a port that is free now.</summary>
        public static string FreeLoopbackUrl()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return $"http://127.0.0.1:{port}";
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
        }

        /// <summary>Ends every session: the next request with an old token gets 401.</summary>
        public void ExpireTokens()
        {
            lock (_lock)
            {
                foreach (var user in _usersByAccount.Values)
                {
                    user.Token = null;
                }
            }
        }

        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var path = context.Request.Url.AbsolutePath;
                object answer;
                lock (_lock)
                {
                    if (path == "/game/authentication")
                    {
                        answer = Authenticate(Read<AuthorizationRequestMessage>(context));
                    }
                    else
                    {
                        var token = context.Request.Headers["accessToken"];
                        var user = token == null ? null : _usersByAccount.Values.FirstOrDefault(u => u.Token == token);
                        if (user == null)
                        {
                            response.StatusCode = 401;
                            response.AddHeader("access_error_cause", "error_token_expared");
                            return;
                        }
                        answer = Answer(path, user, context);
                    }
                }

                if (answer == null)
                {
                    response.StatusCode = 404;
                    return;
                }
                using (var stream = new MemoryStream())
                {
                    _serializator.Serialize(stream, answer);
                    response.ContentType = "application/x-protobuf";
                    response.OutputStream.Write(stream.ToArray(), 0, (int)stream.Length);
                }
            }
            catch (Exception e)
            {
                try
                {
                    response.StatusCode = 500;
                    Console.Error.WriteLine($"GameServer: {e.Message}");
                }
                catch (ObjectDisposedException)
                {
                    // The server was stopped while it answered: nobody is left to answer.
                }
            }
            finally
            {
                response.Close();
            }
        }

        private object Answer(string path, User user, HttpListenerContext context)
        {
            switch (path)
            {
                case "/game/data/status":
                    var clientKey = Read<StringMessage>(context)?.Value ?? string.Empty;
                    return new IntMessage(user.State != null && clientKey != user.DataKey
                        ? ClientShouldGetModelFromServer
                        : ClientCanUploadModelToServer);
                case "/game/data/get":
                    return new UserTransferMessage(user.State ?? new UserStateMessage { UserId = user.Id, Country = user.Country }, user.DataKey);
                case "/game/data/set":
                    var transfer = Read<UserTransferMessage>(context);
                    // Another device of the user uploaded since this one's key: its model is older.
                    if (user.State != null && (transfer.DataKey ?? string.Empty) != user.DataKey)
                    {
                        return new BooleanStringMessage(false);
                    }
                    user.State = transfer.UserState;
                    user.State.UserId = user.Id;
                    user.State.Country = user.Country;
                    user.DataKey = Guid.NewGuid().ToString("N");
                    return new BooleanStringMessage(true) { Message = user.DataKey };
                case "/game/data/usercountry":
                    return new StringMessage(user.Country);
                case "/game/leaderboards/userrank":
                    var board = Board(user, 1, false, null, null);
                    var own = board.Items[board.CurrentUserIndex];
                    return new TwoIntMessage(own.Rank, own.Position);
                case "/game/leaderboards/rank":
                    var rankRequest = Read<RankLeaderboardRequestMessage>(context);
                    return Board(user, rankRequest.LeaderbordType, rankRequest.VipOnly, null, null);
                case "/game/leaderboards/level":
                    var levelRequest = Read<LevelLeaderboardRequestMessage>(context);
                    return Board(user, levelRequest.LeaderbordType, false, levelRequest.Level, levelRequest.Vehicle ?? 0);
                case "/game/leaderboards/ranklevel":
                    var levelBoard = Board(user, 1, false, Read<IntMessage>(context).Value, 0);
                    return new IntMessage(levelBoard.Items[levelBoard.CurrentUserIndex].Rank);
                case "/game/system/timeouts/commercialbreak":
                    return new IntMessage(CommercialBreakTimeout);
                default:
                    return null;
            }
        }

        private AuthorizationResponseMessage Authenticate(AuthorizationRequestMessage request)
        {
            var account = string.IsNullOrEmpty(request.Uid)
                ? "device:" + request.DeviceUID
                : request.AccountType + ":" + request.Uid;
            if (!_usersByAccount.TryGetValue(account, out var user))
            {
                user = new User { Id = _usersByAccount.Count + 1, Country = DefaultCountry };
                _usersByAccount[account] = user;
            }
            user.Token = Guid.NewGuid().ToString("N");
            return new AuthorizationResponseMessage(true, user.Token, user.Id);
        }

        /// <summary>
        /// Ranks the users by their best distances: on one level (one vehicle, or each user's best vehicle when
        /// vehicle is 0), or summed over all levels when level is null. The Local tab keeps the caller's country.
        /// The caller is always listed, so CurrentUserIndex points at them.
        /// </summary>
        private LeaderboardResponseMessage Board(User caller, int tabType, bool vipOnly, int? level, int? vehicle)
        {
            var rows = _usersByAccount.Values
                .Where(u => u == caller || ((!vipOnly || u.State?.Vip == true)
                                            && (tabType != 2 || u.Country == caller.Country)))
                .Select(u => new { User = u, Best = Best(u, level, vehicle) })
                // A level board lists only who has a distance there (and the caller).
                .Where(r => level == null || r.User == caller || r.Best.Score > 0)
                .OrderByDescending(r => r.Best.Score).ThenBy(r => r.User.Id)
                .ToList();

            var board = new LeaderboardResponseMessage();
            for (var i = 0; i < rows.Count; i++)
            {
                var state = rows[i].User.State;
                // Rank 1 (The_Elite) for the top, down to 15 (Newbie) for the bottom and for no distance at all.
                var rank = rows[i].Best.Score == 0 ? RankCount : 1 + i * RankCount / rows.Count;
                board.Items.Add(new LeaderboardResponseItemMessage(i + 1, rows[i].User.Id, rows[i].User.Country, state?.Name,
                    rank, rows[i].Best.Score, state?.Vip == true) { Vehicle = level == null ? null : rows[i].Best.Vehicle });
                if (rows[i].User == caller)
                {
                    board.CurrentUserIndex = i;
                }
            }
            return board;
        }

        private static (int Score, int? Vehicle) Best(User user, int? level, int? vehicle)
        {
            var bests = user.State?.BestDistance ?? new List<BestDistanceMessage>();
            if (level == null)
            {
                return (bests.GroupBy(b => b.Level).Sum(g => g.Max(b => b.BestDistance)), null);
            }
            var best = bests.Where(b => b.Level == level && (vehicle == 0 || b.VehicleType == vehicle))
                .OrderByDescending(b => b.BestDistance).FirstOrDefault();
            return best == null ? (0, vehicle == 0 ? null : vehicle) : (best.BestDistance, best.VehicleType);
        }

        private T Read<T>(HttpListenerContext context) where T : class
        {
            using (var body = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(body);
                body.Position = 0;
                return body.Length == 0 ? null : (T)_serializator.Deserialize(body, null, typeof(T));
            }
        }
    }
}
