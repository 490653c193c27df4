using System;
using System.Collections.Generic;
using ScriptableObjects;

namespace Analytics.UserData
{
	/// <summary>
	/// Progress and economy figures read from GamePreferences. The purchase count and USD value are
	/// loaded by Initialize and kept up to date by RegisterPurchase.
	/// </summary>
	class GameStatisticsData
	{
		private int _numberOfPurchases;
		private float _totalPurchaseValue;

		public void Initialize()
		{
			_numberOfPurchases = GamePreferences.GetUserNumberOfPurchases();
			_totalPurchaseValue = GamePreferences.GetUserTotalPurchaseValue();
		}

		public int GetUserTotalBest()
		{
			return GamePreferences.Instance.GetEveryLevelBest();
		}

		public int GetUserDrivingExperience()
		{
			return GamePreferences.Instance.GetTotalDistance();
		}

		public bool GetUserIsVip()
		{
			return GamePreferences.Instance.UserVip;
		}

		public int GetUserNumberOfPurchases()
		{
			return _numberOfPurchases;
		}

		public float GetUserTotalPurchaseValue()
		{
			return _totalPurchaseValue;
		}

		public int GetUserCoinBalance()
		{
			return GamePreferences.Instance.GetCoins();
		}

		public int GetUserGemBalance()
		{
			return GamePreferences.Instance.GetGems();
		}

		public int GetUserTicketBalance()
		{
			return GamePreferences.Instance.GetTickets();
		}

		public int GetUserVehiclesPurchased()
		{
			var count = 0;

			foreach (EVehicleType vehicleType in Enum.GetValues(typeof(EVehicleType)))
			{
				if (GamePreferences.Instance.IsVehiclePurchased(vehicleType))
				{
					count++;
				}
			}

			return count;
		}

		public int GetUserUnlockedLevelsCount()
		{
			return GamePreferences.Instance.GetUserUnlockedLevelsCount();
		}

		/// <summary>
		/// Each item counts as one purchase at its USD price, and both totals are saved at once.
		/// </summary>
		public void RegisterPurchase(IList<EIAPItem> buyedIAPs)
		{
			var prices = MonoSingleton<ScriptableObjectHolder>.Instance.AnalyticsIAPUsdPrices;

			foreach (var iap in buyedIAPs)
			{
				_numberOfPurchases++;
				_totalPurchaseValue += prices.GetPrice(iap);
			}

			GamePreferences.SetUserNumberOfPurchases(_numberOfPurchases);
			GamePreferences.SetUserTotalPurchaseValue(_totalPurchaseValue);
		}
	}
}
