/*
 * Callback types for the in-game store: purchase by id, visibility and focus-lock flags, and
 * localization id to text.
 */
namespace Store {

	public delegate void IngameStorePurchaseDelegate(string _id);
	public delegate void IngameStoreVisibilityDelegate(bool _visible);
	public delegate void IngameStoreLockFocusDelegate(bool _lock);
	public delegate string LocaDelegate(string _locaId);
}
