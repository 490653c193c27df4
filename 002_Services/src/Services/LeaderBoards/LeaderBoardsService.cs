/*
 * Thin client for the leaderboard endpoints: each method builds a request from enum codes and
 * passes it to the NetworkService stored by Initialize, which must run first. Responses go
 * straight to the caller's callback, except the user rank, which is also cached in
 * GamePreferences.
 */
using System;
using Services.NetworkLayer;
using Transport.Messages.Common;
using Transport.Messages.Requests.Leaderboards;
using Transport.Messages.Responses.Leaderboards;

namespace Services.LeaderBoards
{
    public class LeaderBoardsService : MonoSingleton<LeaderBoardsService>
    {
        private NetworkService _networkService;

        public void Initialize(NetworkService networkService)
        {
            _networkService = networkService;
        }

        public void GetUserRank(Action<ERank, int> action)
        {
            // Value1 is read as the rank and Value2 as the number that goes with it; both are
            // saved before the action runs, so the cache is current when the caller reacts. No
            // failure callback is passed.
            _networkService.SendRequest<TwoIntMessage>(RequestUrlConsts.LEADERBOARDS_USER_RANK, null, (message) =>
            {
                GamePreferences.Instance.SaveLeaderboardUserRank((ERank) message.Value1, message.Value2);
                action((ERank) message.Value1, message.Value2);
            });
        }

        public void GetLevelLeaderboard(ELevel level, ELeaderboardTabType tabType, EVehicleType? vehicleType, int offset, int limit,
            Action<LeaderboardResponseMessage> callback)
        {
            var request = new LevelLeaderboardRequestMessage((int) level, (int) tabType);
            
            // Vehicle is set only when a type is given; null leaves the request's default.
            if (vehicleType != null)
            {
                request.Vehicle = (int) vehicleType;
            }
                
            _networkService.SendRequest(RequestUrlConsts.LEADERBOARDS_BY_LEVEL, request, callback);
        }

        public void GetRankLeaderboard(ELeaderboardTabType tabType, bool vipOnly, int offset, int limit,
            Action<LeaderboardResponseMessage> callback)
        {
            var request = new RankLeaderboardRequestMessage((int) tabType, vipOnly);
            
            _networkService.SendRequest(RequestUrlConsts.LEADERBOARDS_BY_RANK, request, callback);
        }

        public void GetLevelRank(ELevel level, Action<ERank> callback)
        {
            IntMessage request = new IntMessage((int) level);
            // The reply's integer is cast straight to ERank.
            _networkService.SendRequest<IntMessage>(RequestUrlConsts.RANK_BY_LEVEL, request, (msg) => callback.Invoke((ERank)msg.Value));
        }
    }
}
