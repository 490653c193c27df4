/*
 * Holds request address constants: two full URLs, one for an internet connection check and one for
 * the game server, and relative paths for authentication, data sync, leaderboards and system
 * timeouts.
 */
namespace Services.NetworkLayer {
    internal static class RequestUrlConsts {
        public const string CHECK_INTERNET_CONNECTION_SERVER_URL = "https://www.google.com";
        
        public const string SERVER_URL = "https://gameserver.example";

        /// <summary>
        /// Paths from here on start with a slash and hold no host, unlike the two full URLs above.
        /// </summary>
        public const string AUTHENTICATION = "/game/authentication";

        /// <summary>
        /// Status, get and set share the /game/data prefix.
        /// </summary>
        public const string CRUID_STATUS = "/game/data/status";
        public const string CRUID_GET = "/game/data/get";
        public const string CRUID_SET = "/game/data/set";

        public const string GET_USER_COUNTRY = "/game/data/usercountry";

        public const string LEADERBOARDS_USER_RANK = "/game/leaderboards/userrank";
        public const string LEADERBOARDS_BY_RANK = "/game/leaderboards/rank";
        public const string LEADERBOARDS_BY_LEVEL = "/game/leaderboards/level";
        public const string RANK_BY_LEVEL = "/game/leaderboards/ranklevel";

        public const string SYSTEM_COMMERCIAL_BREAK_TIMEOUT = "/game/system/timeouts/commercialbreak";
    }
}
