/*
 * Collects the user-level numbers that analytics reports, drawing on three helper objects for
 * session statistics, external systems data and game statistics, and exposes each value through a
 * getter that only forwards the call. The constructor creates all three and initializes the
 * session and game statistics objects, so values can be read as soon as it returns.
 * RegisterPurchase forwards bought items to the game statistics object, which also backs the
 * purchase count and total value getters.
 */
using System.Collections.Generic;

namespace Analytics.UserData
{
	class AnalyticsUserData
	{
		private static AnalyticsUserData _instance;
		private readonly UserSessionStatisticsData _userSessionStatisticsData;
		private readonly ExternalSystemsData _externalSystemsData;
		private readonly GameStatisticsData _gameStatisticsData;

		public AnalyticsUserData()
		{
			_userSessionStatisticsData = new UserSessionStatisticsData();
			_userSessionStatisticsData.Initialize();
			_externalSystemsData = new ExternalSystemsData();
			_gameStatisticsData = new GameStatisticsData();
			_gameStatisticsData.Initialize();
		}

		public int GetUserDayPlaying()
		{
			return _userSessionStatisticsData.GetUserDayPlaying();
		}
		
		public int GetUserSessionTotal()
		{
			return _userSessionStatisticsData.GetUserSessionTotal();
		}
		
		public int GetUserSessionToday()
		{
			return _userSessionStatisticsData.GetUserSessionToday();
		}
		
		public int GetUserTotalMinutesPlayed()
		{
			return _userSessionStatisticsData.GetUserTotalMinutesPlayed();
		}

		public string GetUserTrafficSource()
		{
			return _externalSystemsData.GetUserTrafficSource();
		}
		
		public int GetUserRankNumber()
		{
			return _externalSystemsData.GetUserRankNumber();
		}
		
		public int GetUserRankPosition()
		{
			return _externalSystemsData.GetUserRankPosition();
		}
		
		public int GetUserTotalBest()
		{
			return _gameStatisticsData.GetUserTotalBest();
		}
		
		public int GetUserDrivingExperience()
		{
			return _gameStatisticsData.GetUserDrivingExperience();
		}
		
		public bool GetUserIsVip()
		{
			return _gameStatisticsData.GetUserIsVip();
		}

		public int GetUserNumberOfPurchases()
		{
			return _gameStatisticsData.GetUserNumberOfPurchases();
		}
		
		public float GetUserTotalPurchaseValue()
		{
			return _gameStatisticsData.GetUserTotalPurchaseValue();
		}
		
		public int GetUserCoinBalance()
		{
			return _gameStatisticsData.GetUserCoinBalance();
		}
		
		public int GetUserGemBalance()
		{
			return _gameStatisticsData.GetUserGemBalance();
		}
		
		public int GetUserTicketBalance()
		{
			return _gameStatisticsData.GetUserTicketBalance();
		}
		
		public int GetUserVehiclesPurchased()
		{
			return _gameStatisticsData.GetUserVehiclesPurchased();
		}
		
		public int GetUserUnlockedLevelsCount()
		{
			return _gameStatisticsData.GetUserUnlockedLevelsCount();
		}

		/// <summary>
		/// AnalyticsTracker calls this before logging revenue, so the purchase count and value are
		/// updated by the next property refresh.
		/// </summary>
		public void RegisterPurchase(IList<EIAPItem> buyedIAPs)
		{
			_gameStatisticsData.RegisterPurchase(buyedIAPs);
		}
	}
}
