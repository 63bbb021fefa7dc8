/*
 * Plain data holder for one product's store listing (id, title, description, price text with
 * numeric value and purchase state), all set by the constructor.
 */
using UnityEngine;

namespace Store {

	public class SkuDetails {

		public string id;
		public string title;
		public string description;
		public string price;
		public decimal priceValue;
		public IapState state;


		public SkuDetails(string _id, string _title, string _description, string _price, decimal _priceValue, IapState _state) {
			id = _id;
			title = _title;
			description = _description;
			price = _price;
			priceValue = _priceValue;
			state = _state;
		}
	}
}
