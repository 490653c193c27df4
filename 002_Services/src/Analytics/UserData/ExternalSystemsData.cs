using UnityEngine;

namespace Analytics.UserData
{
	/// <summary>
	/// Values that come from outside the game: the store that installed it and the leaderboard rank
	/// last received from the server.
	/// </summary>
	class ExternalSystemsData
	{
		/// <summary>
		/// An install no store reports (side-loaded or from the editor) counts as organic.
		/// </summary>
		public string GetUserTrafficSource()
		{
			var installer = Application.installerName;

			return string.IsNullOrEmpty(installer) ? "organic" : installer;
		}

		public int GetUserRankNumber()
		{
			return (int) GamePreferences.Instance.GetLeaderboardUserRank();
		}

		public int GetUserRankPosition()
		{
			return GamePreferences.Instance.GetLeaderboardUserPosition();
		}
	}
}
