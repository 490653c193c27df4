using System;
using SecPlayerPrefs;
using UnityEngine;

namespace Analytics.UserData
{
	/// <summary>
	/// Session counters kept in the GamePreferences keys. Initialize counts the launch once: a new
	/// playing day when the last session was on an earlier local day, and one more session in all
	/// and today.
	/// </summary>
	class UserSessionStatisticsData
	{
		private const string USER_TOTAL_MINUTES_PLAYED = "user_total_minutes_played";

		private float _minutesPlayedBefore;
		private float _sessionStartTime;

		public void Initialize()
		{
			var now = DateTime.UtcNow;
			var lastPlayed = GamePreferences.GetLastPlayedUnixTimestamp();

			// No stored timestamp means the first launch, which is also a new day.
			if (lastPlayed == 0 || DateTimeUtils.ConvertUnixTimestampToDateTime(lastPlayed).ToLocalTime().Date != now.ToLocalTime().Date)
			{
				GamePreferences.SetUserDayPlaying(GamePreferences.GetUserDayPlaying() + 1);
				GamePreferences.SetUserSessionToday(0);
			}

			GamePreferences.SetUserSessionToday(GamePreferences.GetUserSessionToday() + 1);
			GamePreferences.SetUserSessionTotal(GamePreferences.GetUserSessionTotal() + 1);
			GamePreferences.SetLastPlayedUnixTimestamp(DateTimeUtils.ConvertDateTimeToUnixTimestamp(now));

			_minutesPlayedBefore = SecurePlayerPrefs.GetFloat(USER_TOTAL_MINUTES_PLAYED);
			_sessionStartTime = Time.realtimeSinceStartup;
		}

		public int GetUserDayPlaying()
		{
			return GamePreferences.GetUserDayPlaying();
		}

		public int GetUserSessionTotal()
		{
			return GamePreferences.GetUserSessionTotal();
		}

		public int GetUserSessionToday()
		{
			return GamePreferences.GetUserSessionToday();
		}

		/// <summary>
		/// Earlier sessions plus the real time since Initialize; the total is saved on each read, so
		/// the next launch continues from the last one reported.
		/// </summary>
		public int GetUserTotalMinutesPlayed()
		{
			var minutes = _minutesPlayedBefore + (Time.realtimeSinceStartup - _sessionStartTime) / 60f;
			SecurePlayerPrefs.SetFloat(USER_TOTAL_MINUTES_PLAYED, minutes);

			return (int) minutes;
		}
	}
}
