using System;
using UnityEngine;

namespace Store {

	[Serializable]
	public class IapItem {

		public string id;
		public bool includedInFullVersion = true;
		public bool restoreInEditor = true;
		public bool hideIfContentBought = true;

		public Sprite icon;
		public Sprite banner;
		public Sprite screenshot;

		// Type
		public IapType type;

		// Bundle Content
		public string[] bundleContent;

		// Special Offer Time (In UTC)
		public SpecialOfferTime[] specialOfferTimes;

		// Coins if type is set to coins
		public int coins;

		// Display priority for item in the store
		public int displayPriority;

		// Localization ID's
		public string locaIdTitle;
		public string locaIdDescription;

		// Tracking ID's (App-Analytics)
		public string trackingApple;
		public string trackingAmazon;
		public string trackingGoogle;
		public string trackingWindows;
		public string trackingAppleCoins;
		public string trackingAmazonCoins;
		public string trackingGoogleCoins;
		public string trackingWindowsCoins;

		// SKU Locations
		public string skuApple;
		public string skuAmazon;
		public string skuGoogle;
		public string skuWindows;

		// Assigned values
		[HideInInspector]
		public IapState state;
		[HideInInspector]
		public int amount;
		[HideInInspector]
		public bool notified;

		// Runtime (Set by Billing class)
		[HideInInspector]
		public string price;
		[HideInInspector]
		public decimal priceValue;
		[HideInInspector]
		public string title;
		[HideInInspector]
		public string description;


		/// <summary>
		/// Matches the item id, or any id listed in bundleContent when the type is bundle. An empty
		/// id never matches.
		/// </summary>
		public bool Contains(string _id) {
			if (string.IsNullOrEmpty(_id))
				return false;
			
			if (id.Equals(_id))
				return true;
			
			if (type != IapType.bundle || bundleContent == null)
				return false;
			
			for(int i = 0; i < bundleContent.Length; i++) {
				if(bundleContent[i].Equals(_id))
					return true;
			}

			return false;
		}
		
		/// <summary>
		/// Besides id, only skuGoogle is compared.
		/// </summary>
		public bool HasIdOrSku(string _id) {
			if(string.IsNullOrEmpty(_id))
				return false;
			
			if(_id.Equals(id))
				return true;
			
			if(_id.Equals(skuGoogle))
				return true;
			
			return false;
		}

		// Sort by display priority
		public static int Compare(IapItem _a ,IapItem _b) {
			if(_a.displayPriority == _b.displayPriority)
				return 0;
			
			return _a.displayPriority < _b.displayPriority ? 1 : -1;
		}

		// Returns if item is within special time slots in UTC
		// Returns max timespan if no special times are set
		// Returns min timespan if not in special slot
		public TimeSpan GetTimeLeft(TimeSpan _time) {
			if(specialOfferTimes == null || specialOfferTimes.Length < 1) return TimeSpan.MaxValue;

			for (int i = 0; i < specialOfferTimes.Length; i++) {
				var start = new TimeSpan(specialOfferTimes[i].hoursStart, 0, 0);
				var end = new TimeSpan(specialOfferTimes[i].hoursEnd, 0, 0);

				if(_time >= start && _time < end)
					return end - _time;
			}

			return TimeSpan.MinValue;
		}
	}
}
