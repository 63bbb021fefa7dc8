using System;
using UnityEngine;

namespace Store {
	/// <summary>
	/// hoursEnd is exclusive in IapItem.GetTimeLeft, so 9 to 17 covers 09:00 up to 16:59.
	/// </summary>
	[Serializable]
	public class SpecialOfferTime {
		public int hoursStart;  // 24-Hour format

		public int hoursEnd;    // 24-Hour format
	}
}
