namespace Store {

	// consumable: a single product, bundle: contains the items in bundleContent
	public enum IapType {
		consumable,
		bundle
	}
}
