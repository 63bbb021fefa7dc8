/*
 * Plain data holder for one store purchase: order and package ids, SKU, purchase time and state,
 * token, original JSON, signature and receipt.
 */
using UnityEngine;

namespace Store {
	public class Purchase {

		public string ItemType;
		public string OrderId;
		public string PackageName;
		public string Sku;
		public long PurchaseTime;
		public int PurchaseState;
		public string DeveloperPayload;
		public string Token;
		public string OriginalJson;
		public string Signature;

		public string AppstoreName;
		public string Receipt;


		public Purchase(string _param) {
		}
	}
}
