/*
 * Runs an in-app store for a Unity game on top of Unity IAP, keeping each configured IapItem's
 * ownership, display text, price and visibility state and feeding the IngameStoreUI list. A single
 * persistent instance is created in Awake, which loads saved ownership and coins from PlayerPrefs,
 * registers every item as a non-consumable Google Play product and starts the asynchronous IAP
 * initialization. Purchases, whether through the store's ProcessPurchase or through BuyPerCoins,
 * follow the same sequence: update item amounts, recount offers with CountNewItems, rebuild the
 * list with UpdateBundles, notify listeners, save, and clear the static busy flag. Store inventory
 * results follow a similar path but do not notify listeners. The static members reach the
 * catalogue through the singleton, so they require Awake to have run, while callbacks assigned
 * through the static properties are kept independently of it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace Store {
    public class IngameStore : MonoBehaviour, IStoreListener {
        public IapEditorPlatform editorPlatform = IapEditorPlatform.google;

        /// <summary>
        /// PlayerPrefs key for the save format "coins;id;amount;id;amount;...", which Save writes
        /// and Load parses with offset 1.
        /// </summary>
        public const string savekeyNew = "ItemStoreNew";
        /// <summary>
        /// Key whose value holds only id;amount pairs with no leading coin count; Load reads it
        /// with offset 0, and Save does not write it.
        /// </summary>
        public const string savekey = "ItemStore";
        /// <summary>
        /// Holds the first-start time as "yyyy-MM-dd HH:mm:ss"; the text of DateTime.MinValue marks
        /// that the special-offer timer has not been started yet.
        /// </summary>
        public const string savekeyFirstStart = "FirstStart";

        /// <summary>
        /// Set when Unity IAP reports success and null until then; static so that the static OnBuy
        /// and GenerateDetails can reach it.
        /// </summary>
        private static IStoreController storeController;
        private static IExtensionProvider storeExtensionProvider;

        /// <summary>
        /// Configured catalogue. Its order is used for product registration, save output and
        /// first-match lookups, and its IapItem objects are changed in place.
        /// </summary>
        public IapItem[] items;

        /// <summary>
        /// Public key handed to the Google Play configuration in Awake.
        /// </summary>
        [TextArea(13, 10)]
        public string googleBillingFree;

        [TextArea(13, 10)]
        public string googleBillingFull;

        private static IngameStoreLockFocusDelegate lockCallback;
        private static IngameStoreVisibilityDelegate storeVisibilityCallback;
        private static LocaDelegate locaCallback;
        private static IngameStorePurchaseDelegate purchaseCallback;
        private static IngameStorePurchaseDelegate buyWithCoinsCallback;

        /// <summary>
        /// Singleton set by the first Awake; the static members that read items dereference it, so
        /// they require that Awake has run.
        /// </summary>
        private static IngameStore instance = null;
        /// <summary>
        /// Start of the special-offer clock; it stays DateTime.MinValue until
        /// StartSpecialOfferTimer sets it, and in that case the elapsed play time comes out as the
        /// whole span since year 1.
        /// </summary>
        private DateTime timeFirstStart;

        /// <summary>
        /// True while a real-money purchase is pending; OnBuy and Restore refuse to start while it
        /// is set, and the purchase, failure and inventory handlers clear it.
        /// </summary>
        public static bool busy { get; protected set; }

        public static bool initialized { get; protected set; }

        /// <summary>
        /// Coin balance, persisted as the first field of the savekeyNew value and changed through
        /// AddCoins.
        /// </summary>
        public static int coins { get; protected set; }

        /// <summary>
        /// Result of the last CountNewItems run: unowned consumable-type items plus offers still in
        /// the available state.
        /// </summary>
        public static int numItemsAvailable { get; protected set; }

        public static bool fullVersion { get; protected set; }

        private void Awake() {
            Debug.Log("IngameStore: Awake");
            fullVersion = false;

            // Keeps only the first store: a later copy destroys its own GameObject before loading
            // or initializing anything.
            if (instance != null) {
                Destroy(gameObject);
                return;
            }

            instance = this;
            // The LocaCallback setter returns early while instance is null, so a callback assigned
            // before this object existed is applied again here to fill empty titles and
            // descriptions.
            if (locaCallback != null) {
                LocaCallback = locaCallback;
            }
            DontDestroyOnLoad(gameObject);
            // Saved amounts are loaded before IAP initialization starts, so they are in place when
            // receipt states are merged in OnQueryInventorySucceededEvent.
            Load();

            StandardPurchasingModule module = StandardPurchasingModule.Instance();
            module.useFakeStoreUIMode = FakeStoreUIMode.Default;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(googleBillingFree);

            // Each item is added under its own id as a non-consumable and mapped to its Google
            // SKU; ProcessPurchase later reports the product by this id.
            for (int i = 0; i < items.Length; ++i) {
                string id = items[i].id;
                string storeId = "GooglePlay";
                string skuId = items[i].skuGoogle;
                builder.AddProduct(id, ProductType.NonConsumable, new IDs { { skuId, storeId } });
                Debug.Log("IngameStore: add product: " + storeId + " - " + id + " - " + skuId);
            }

            // The result arrives later, in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions) {
            Debug.Log("IngameStore: OnInitialized - " + _controller.products.all.Length + " items found!");

            storeController = _controller;
            storeExtensionProvider = _extensions;
            initialized = true;
            // Maps every product to SkuDetails: a receipt means purchased; otherwise
            // availableToPurchase means available; otherwise the state is undef, which
            // OnQueryInventorySucceededEvent ignores.
            SkuDetails[] products = new SkuDetails[storeController.products.all.Length];
            for (int i = 0; i < products.Length; ++i) {
                IapState state = IapState.undef;
                if (storeController.products.all[i].receipt != null) {
                    state = IapState.purchased;
                } else if (storeController.products.all[i].availableToPurchase) {
                    state = IapState.available;
                }
                products[i] = new SkuDetails(
                    storeController.products.all[i].definition.id,
                    storeController.products.all[i].metadata.localizedTitle,
                    storeController.products.all[i].metadata.localizedDescription,
                    storeController.products.all[i].metadata.localizedPriceString,
                    storeController.products.all[i].metadata.localizedPrice,
                    state);
            }

            OnQueryInventorySucceededEvent(products);
        }

        public void OnInitializeFailed(InitializationFailureReason error) {
            switch (error) {
                case InitializationFailureReason.AppNotKnown:
                    Debug.LogError("IngameStore: OnInitializeFailed (Is your App correctly uploaded on the relevant publisher console?)");
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    Debug.Log("IngameStore: OnInitializeFailed (Billing disabled!)");
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    Debug.Log("IngameStore: OnInitializeFailed (No products available for purchase!)");
                    break;
                default:
                    Debug.Log("IngameStore: OnInitializeFailed (unknown error)");
                    break;
            }

            // Only busy is cleared; initialized stays false and storeController is left unset.
            busy = false;
        }

        private void Update() {
        }

        void OnDeferred(Product item) {
            Debug.Log("IngameStore: OnDeferred: " + item.definition.id);
        }

        void OnTransactionsRestored(bool success) {
            Debug.Log("IngameStore: OnTransactionsRestored " + success);

            // On success the full product list is re-read from the controller and merged exactly
            // like the initial inventory; on failure only busy is released.
            if (success) {
                OnQueryInventorySucceededEvent(GenerateDetails(storeController.products));
            } else {
                busy = false;
            }
        }

        public static bool OnBuy(string _id, bool _payWithCoins) {
            Debug.Log("IngameStore: OnBuy " + _id + " - " + _payWithCoins);

            // Only one real-money purchase may be pending; a call while busy returns false without
            // changing anything.
            if (busy) {
                Debug.LogError("IngameStore: still busy on buy!");
                return false;
            }

            string skuWindows = string.Empty;
            // Looks items up by id only, so a store SKU passed here is reported as not found.
            for (int i = 0; i < instance.items.Length; ++i) {
                if (string.Equals(instance.items[i].id, _id)) {
                    skuWindows = instance.items[i].skuWindows;
                    // Items are single-ownership: an amount above zero means already owned, so
                    // buying again is refused.
                    if (instance.items[i].amount > 0) {
                        Debug.LogError("IngameStore: item \"" + _id + "\" allready bought!");
                        return false;
                    }

                    // The coin path completes at once and returns BuyPerCoins' result, which is
                    // false when the balance is too low.
                    if (_payWithCoins) {
                        return instance.BuyPerCoins(instance.items[i]);
                    }

                        // The purchase is only requested here; busy stays set until
                        // OnPurchaseFailed or ProcessPurchase, through OnPurchase, clears it.
                        storeController.InitiatePurchase(_id);
                        busy = true;
                     
                    return true;
                }
            }

            Debug.LogError("IngameStore: item \"" + _id + "\" not found!");
            return false;
        }

        public static void Restore() {
            Debug.Log("IngameStore: Restore");
            if (busy) {
                Debug.LogError("IngameStore: still busy, skipped Restore()");
                return;
            }

            busy = true;

            busy = false;
        }

        /// <summary>
        /// Returns the ids of owned items in catalogue order, or an empty list when nothing is
        /// owned.
        /// </summary>
        public static List<string> GetPurchasedIAPs() {
            List<string> pIAPs = new List<string>();
            for (int i = 0; i < instance.items.Length; ++i) {
                if (instance.items[i].amount > 0) {
                    pIAPs.Add(instance.items[i].id);
                }
            }
            return pIAPs;
        }

        /// <summary>
        /// Matches by id only, not by SKU; the first matching item decides, and an unknown id
        /// counts as not purchased.
        /// </summary>
        public static bool IsPurchased(string _id) {
            for (int i = 0; i < instance.items.Length; ++i) {
                if (instance.items[i].id.Equals(_id)) {
                    return instance.items[i].amount > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the live IapItem object, so changes made by the caller affect the store; an
        /// unknown id logs an error and gives null.
        /// </summary>
        public static IapItem GetItem(string _id) {
            for (int i = 0; i < instance.items.Length; ++i) {
                if (instance.items[i].id.Equals(_id)) {
                    return instance.items[i];
                }
            }
            Debug.LogError("IapItem " + _id + " not found!");
            return null;
        }

        public void OnQueryInventorySucceededEvent(SkuDetails[] _products) {
            string txt = "IngameStore: OnQueryInventorySucceededEvent:\n";
            for (int i = 0; i < _products.Length; ++i) {
                txt += "item: " + _products[i].id + " " + items[i].title + " " + items[i].price + " " + items[i].priceValue + "\n";
            }
            Debug.Log(txt);

            // Purchased products mark the items with a matching id as owned through SetBought;
            // available products refresh display data on the first item whose id or SKU matches;
            // undef products are ignored.
            for (int i = 0; i < _products.Length; ++i) {
                if (_products[i].state == IapState.purchased) {
                    for (int u = 0; u < items.Length; ++u) {
                        if (items[u].id.Equals(_products[i].id)) {
                            SetBought(items[u]);
                        }
                    }
                } else if (_products[i].state == IapState.available) {
                    for (int u = 0; u < items.Length; ++u) {
                        if (items[u].HasIdOrSku(_products[i].id)) {
                            if (!string.IsNullOrEmpty(_products[i].title)) {
                                //format for Android: "<Item Name> (<Game Name>)"; split at "(" in order to support unity editor and iOS
                                if (_products[i].title.IndexOf('(') >= 0) {
                                    items[u].title = _products[i].title.Substring(0, _products[i].title.IndexOf('('));
                                } else {
                                    items[u].title = _products[i].title;
                                }
                            }

                            // Empty store text never overwrites a localized fallback set through
                            // LocaCallback, but price and priceValue are always taken from the
                            // store.
                            if (!string.IsNullOrEmpty(_products[i].description)) {
                                items[u].description = _products[i].description;
                            }

                            items[u].priceValue = _products[i].priceValue;
                            items[u].price = _products[i].price;

                            Debug.Log("IngameStore: item found: " + _products[i].id + " " + items[u].title + " " + items[u].price + " " + items[u].priceValue);
                            break;
                        }
                    }
                }
            }

            // After merging, offer states are recomputed, the list is rebuilt in default order
            // (empty sort id, not fresh bought) and the state is saved; purchase listeners are not
            // notified here.
            busy = false;
            CountNewItems(true);
            UpdateBundles(string.Empty, false);
            Save();
        }

        public void OnQueryInventoryFailedEvent(string _error) {
            Debug.Log("IngameStore: OnQueryInventoryFailedEvent " + _error);
            busy = false;
        }

        public void OnRestoreSucceededEvent() {
            Debug.Log("IngameStore: OnRestoreSucceededEvent()");
            // Rebuilds the list and saves without recounting offers first.
            busy = false;
            UpdateBundles(string.Empty, false);
            Save();
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _e) {
            Debug.Log("IngameStore: Purchase OK: " + _e.purchasedProduct.definition.id);
            Debug.Log("IngameStore: Receipt: " + _e.purchasedProduct.receipt);

            OnPurchase(_e.purchasedProduct.definition.id);

            // Complete tells Unity IAP that the purchase is finished, so ownership has to be
            // applied and saved in OnPurchase before this returns.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchase(string _id) {
            Debug.Log("IngameStore: OnPurchase: " + _id);

            bool found = false;
            int newItemIndex = 0;
            for (int i = 0; i < items.Length; ++i) {
                // Both the item id and the Google SKU are accepted as a match.
                found = items[i].id.Equals(_id);
                if (!found) {
                    found = items[i].skuGoogle.Equals(_id);
                }

                if (found) {
                    newItemIndex = i;
                    // Ownership is a flag of 1, not a running count.
                    items[i].amount = 1;

                    TrackPurchaseAdjust(items[i], false);

                    if (items[i].bundleContent != null && items[i].bundleContent.Length > 0) {
                        for (int u = 0; u < items[i].bundleContent.Length; ++u) {
                            // Bundle contents that match a catalogue item by id or SKU are marked
                            // owned. Any other content id goes straight to SpecialIapHandler and
                            // the purchase callback, because NotifyIAPs only reports catalogue
                            // items.
                            if (!SetAmount(items[i].bundleContent[u], 1)) {
                                //bundle items are not in list and thereby not packed with the bundle -> special IAP
                                SpecialIapHandler.SetIap(items[i].bundleContent[u]);
                                if (purchaseCallback != null) {
                                    purchaseCallback(items[i].bundleContent[u]);
                                }
                            }
                        }
                    }
                    break;
                }
            }

            // The recount has to come before the rebuild, because UpdateBundles filters on the
            // states that CountNewItems sets.
            CountNewItems(true);
            UpdateBundles(items[newItemIndex].id, true);

            // With false, only items not reported before are sent to the purchase callback.
            NotifyIAPs(false);
            Save();

            busy = false;
        }

        /// <summary>
        /// Every failure reason only releases busy; item amounts stay as they were.
        /// </summary>
        public void OnPurchaseFailed(Product _item, PurchaseFailureReason _r) {
            Debug.Log("IngameStore.OnPurchaseFailed: " + _item.definition.id + " - " + _r);
            busy = false;
        }

        /// <summary>
        /// Receives item ids: from NotifyIAPs for owned catalogue items, and directly for bundle
        /// contents that are not in the catalogue.
        /// </summary>
        public static IngameStorePurchaseDelegate PurchaseCallback {
            get { return purchaseCallback; }
            set { purchaseCallback = value; }
        }

        /// <summary>
        /// Called with the item id when BuyPerCoins succeeds, before its bundle contents are
        /// applied.
        /// </summary>
        public static IngameStorePurchaseDelegate BuyWithCoinsCallback {
            get { return buyWithCoinsCallback; }
            set { buyWithCoinsCallback = value; }
        }

        public static IngameStoreVisibilityDelegate StoreVisibilityCallback {
            get { return storeVisibilityCallback; }
            set { storeVisibilityCallback = value; }
        }

        public static IngameStoreLockFocusDelegate LockCallback {
            get { return lockCallback; }
            set { lockCallback = value; }
        }

        public static LocaDelegate LocaCallback {
            get { return locaCallback; }
            set {
                locaCallback = value;
                if (instance == null) {
                    return;
                }

                // Only fills a title or description that is still empty, so text that is already
                // present wins; items with an empty loca id are skipped.
                for (int i = 0; i < instance.items.Length; ++i) {
                    if (!string.IsNullOrEmpty(instance.items[i].locaIdTitle) && string.IsNullOrEmpty(instance.items[i].title)) {
                        instance.items[i].title = locaCallback(instance.items[i].locaIdTitle);
                    }

                    if (!string.IsNullOrEmpty(instance.items[i].locaIdDescription) && string.IsNullOrEmpty(instance.items[i].description)) {
                        instance.items[i].description = locaCallback(instance.items[i].locaIdDescription);
                    }
                }
            }
        }


        /// <summary>
        /// With _all false, each owned item is reported once and then tracked by its notified flag;
        /// with _all true, every owned item is reported again. Nothing happens and no flag changes
        /// when there is no purchase callback or no store instance.
        /// </summary>
        public static void NotifyIAPs(bool _all) {
            if (purchaseCallback == null || instance == null) {
                return;
            }

            for (int i = 0; i < instance.items.Length; ++i) {
                if (instance.items[i].notified && !_all) {
                    continue;
                }

                if (instance.items[i].amount < 1) {
                    continue;
                }

                purchaseCallback(instance.items[i].id);
                instance.items[i].notified = true;
            }
        }

        private void Load() {
            // A missing key stores the text of MinValue, so the special-offer timer counts as not
            // started; a stored value must match the exact format or ParseExact throws.
            if (PlayerPrefs.HasKey(savekeyFirstStart)) {
                timeFirstStart = DateTime.ParseExact(PlayerPrefs.GetString(savekeyFirstStart), "yyyy-MM-dd HH:mm:ss", null);
            } else {
                timeFirstStart = DateTime.MinValue;
                PlayerPrefs.SetString(savekeyFirstStart, timeFirstStart.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            // Amounts are cleared first, so only the saved data decides ownership at startup.
            for (int i = 0; i < items.Length; ++i) {
                items[i].amount = 0;
            }

            // Both keys are read. The savekeyNew value carries coins at index 0 (offset 1); the
            // other key has no coin field (offset 0, contributing 0). Mathf.Max keeps the larger
            // balance.
            if (PlayerPrefs.HasKey(savekeyNew)) {
                coins = Mathf.Max(coins, ParseSaveData(PlayerPrefs.GetString(savekeyNew), 1));
            }

            if (PlayerPrefs.HasKey(savekey)) {
                coins = Mathf.Max(coins, ParseSaveData(PlayerPrefs.GetString(savekey), 0));
            }

            // False computes the counts without calling IngameStoreUI.SetNumNewItems.
            CountNewItems(false);
            IngameStoreUI.UpdateCoins();
        }

        private int ParseSaveData(string _data, int _offset) {
            Debug.Log("IngameStore - Load (offset " + _offset + "):" + _data);

            //Set saved values
            string[] s = _data.Split(';');
            // Example with offset 1 and "15;gold;1;": Split gives 4 parts ["15","gold","1",""]. At
            // i=0, id "gold" and amount 1 come from parts 1 and 2; at i=1 the loop stops because 4
            // <= 4; the method returns 15. The check requires the amount index to exist, so the
            // trailing empty part is never read as an id. A non-numeric amount or coin field makes
            // int.Parse throw.
            for (int i = 0; i < 9999; ++i) {
                if (s.Length <= i * 2 + _offset + 1) {
                    break;
                }

                string id = s[i * 2 + _offset];
                int amount = int.Parse(s[i * 2 + _offset + 1]);
                // SetAmount also matches SKUs; an id that matches no item is ignored.
                SetAmount(id, amount);
                Debug.Log("IngameStore Saved Purchase: '" + id + "(" + amount + ")");
            }

            return _offset > 0 ? int.Parse(s[0]) : 0;
        }

        private void Save() {
            // Coins always lead the string, even when zero, and only owned items are written, so
            // an item whose amount is zero drops out of the save.
            string s = coins + ";";
            for (int i = 0; i < items.Length; ++i) {
                if (items[i].amount > 0) {
                    s += items[i].id + ";" + items[i].amount + ";";
                }
            }

            PlayerPrefs.SetString(savekeyNew, s);
        }

        /// <summary>
        /// Counts the number of none bought and non expired items. Updates IngameStoreUI!
        /// </summary>
        private int CountNewItems(bool _updateDisplay) {
            // Makes two passes over the catalogue: consumable-type items are marked purchased when
            // owned and counted as new otherwise; every other type is then hidden, or offered and
            // counted.
            numItemsAvailable = 0;
            for (int i = 0; i < items.Length; ++i) {
                if (items[i].type != IapType.consumable) {
                    continue;
                }

                if (items[i].amount > 0) {
                    items[i].state = IapState.purchased;
                } else {
                    numItemsAvailable++;
                }
            }

            // The elapsed time since first start feeds GetTimeLeft. A result at or below
            // TimeSpan.MinValue counts as expired and hides the item, just as ownership does.
            TimeSpan playTime = DateTime.Now - instance.timeFirstStart;
            for (int i = 0; i < instance.items.Length; ++i) {
                if (items[i].type == IapType.consumable) {
                    continue;
                }

                if (items[i].amount > 0 || items[i].GetTimeLeft(playTime) <= TimeSpan.MinValue) {
                    items[i].state = IapState.hidden;
                } else {
                    instance.items[i].state = IapState.available;

                    // Sums the prices of purchased consumable-type items that this offer contains.
                    // With hideIfContentBought, the first such item hides the offer outright.
                    // Otherwise the offer is hidden when its owned content is worth more than the
                    // offer: owned parts at 2.99 and 2.99 give 5.98, which exceeds a 4.99 offer.
                    decimal bundlePrize = 0;
                    for (int j = 0; j < items.Length; ++j) {
                        if (items[j].type != IapType.consumable) {
                            continue;
                        }

                        if (instance.items[j].state == IapState.purchased && items[i].Contains(instance.items[j].id)) {
                            if (instance.items[i].hideIfContentBought) {
                                instance.items[i].state = IapState.hidden;
                                break;
                            }
                            bundlePrize += instance.items[j].priceValue;
                        }
                    }
                    if (instance.items[i].state != IapState.hidden && bundlePrize > instance.items[i].priceValue) {
                        instance.items[i].state = IapState.hidden;
                    }

                    if (instance.items[i].state == IapState.available) {
                        numItemsAvailable++;
                    }
                }
            }

            // With _updateDisplay false, as Load passes it, the count badge in IngameStoreUI is
            // not updated.
            if (_updateDisplay) {
                IngameStoreUI.SetNumNewItems(numItemsAvailable);
            }
            return numItemsAvailable;
        }

        public static bool UpdateBundles(string _sortID, bool _freshBought) {
            IapItem specialOffer = null;

            Debug.Log("IngameStore: UpdateBundles");

            for (int i = 0; i < instance.items.Length; ++i) {
                if (instance.items[i].type == IapType.bundle && instance.items[i].state == IapState.available) {
                    TimeSpan time = instance.items[i].GetTimeLeft(DateTime.Now - instance.timeFirstStart);
                    if (time > TimeSpan.MinValue && time < TimeSpan.MaxValue) {
                        if (instance.items[i].id.Equals(_sortID)) {
                            specialOffer = instance.items[i];
                        }
                    }
                }
            }

            // The whole list is rebuilt from scratch on every call.
            IngameStoreUI.ClearList();

            //no sorting -> list all items in order with first available selected
            if (string.IsNullOrEmpty(_sortID) || _freshBought) {
                // Default order: non-hidden items sorted by IapItem.Compare, with available ones
                // listed first and purchased ones after; items in any other state, such as undef,
                // are left out.
                List<IapItem> itemList = new List<IapItem>();
                for (int i = 0; i < instance.items.Length; ++i) {
                    if (instance.items[i].state == IapState.hidden) {
                        continue;
                    }
                    itemList.Add(instance.items[i]);
                }
                itemList.Sort(IapItem.Compare);

                TimeSpan time = DateTime.Now - instance.timeFirstStart;
                string firstAvailableID = string.Empty;

                // The timer badge is shown only while GetTimeLeft is strictly between MinValue and
                // MaxValue.
                for (int i = 0; i < itemList.Count; ++i) {
                    if (itemList[i].state == IapState.available) {
                        TimeSpan locTime = itemList[i].GetTimeLeft(time);
                        IngameStoreUI.AddEntry(itemList[i].id, itemList[i].icon, itemList[i].title, itemList[i].amount > 0, locTime > TimeSpan.MinValue && locTime < TimeSpan.MaxValue);
                        // Remembers the first unowned available entry as the default selection.
                        if (string.IsNullOrEmpty(firstAvailableID) && itemList[i].amount <= 0) {
                            firstAvailableID = itemList[i].id;
                        }
                    }
                }
                for (int i = 0; i < itemList.Count; ++i) {
                    if (itemList[i].state == IapState.purchased) {
                        IngameStoreUI.AddEntry(itemList[i].id, itemList[i].icon, itemList[i].title, itemList[i].amount > 0, false);
                    }
                }

                // After a purchase, IngameStoreUI.OnPurchase handles selection; otherwise the
                // first unowned available item is selected, falling back to the first sorted item.
                if (_freshBought) {
                    IngameStoreUI.OnPurchase();
                } else if (string.IsNullOrEmpty(firstAvailableID)) {
                    IngameStoreUI.SetSelection(itemList[0].id, true);
                } else {
                    IngameStoreUI.SetSelection(firstAvailableID, true);
                }

                return false;
            }

            //sort bundle content items and available items before already bought items

            List<IapItem> bundleList = new List<IapItem>();
            // Focused order for a non-empty _sortID outside a fresh purchase: the item with that
            // id, then items containing it, then other unowned items, each group sorted, and owned
            // items last without a timer; the selection moves to _sortID.
            List<IapItem> extraList = new List<IapItem>();
            List<IapItem> unknownList = new List<IapItem>();
            List<IapItem> boughtList = new List<IapItem>();

            for (int i = 0; i < instance.items.Length; ++i) {
                if (instance.items[i].state == IapState.hidden) {
                    continue;
                }

                // Ownership is checked before the id match, so an owned item goes to the bought
                // group even when it is the sort target.
                if (instance.items[i].amount > 0) {
                    boughtList.Add(instance.items[i]);
                    continue;
                }

                if (instance.items[i].id.Equals(_sortID)) {
                    bundleList.Add(instance.items[i]);
                    continue;
                }

                if (instance.items[i].Contains(_sortID)) {
                    extraList.Add(instance.items[i]);
                    continue;
                }

                unknownList.Add(instance.items[i]);
            }

            bundleList.Sort(IapItem.Compare);
            extraList.Sort(IapItem.Compare);
            unknownList.Sort(IapItem.Compare);

            TimeSpan playTime = DateTime.Now - instance.timeFirstStart;

            for (int i = 0; i < bundleList.Count; i++) {
                TimeSpan time = bundleList[i].GetTimeLeft(playTime);
                IngameStoreUI.AddEntry(bundleList[i].id, bundleList[i].icon, bundleList[i].title, bundleList[i].amount > 0, time > TimeSpan.MinValue && time < TimeSpan.MaxValue);
            }

            for (int i = 0; i < extraList.Count; i++) {
                TimeSpan time = extraList[i].GetTimeLeft(playTime);
                IngameStoreUI.AddEntry(extraList[i].id, extraList[i].icon, extraList[i].title, extraList[i].amount > 0, time > TimeSpan.MinValue && time < TimeSpan.MaxValue);
            }

            for (int i = 0; i < unknownList.Count; i++) {
                TimeSpan time = unknownList[i].GetTimeLeft(playTime);
                IngameStoreUI.AddEntry(unknownList[i].id, unknownList[i].icon, unknownList[i].title, unknownList[i].amount > 0, time > TimeSpan.MinValue && time < TimeSpan.MaxValue);
            }

            for (int i = 0; i < boughtList.Count; i++) {
                IngameStoreUI.AddEntry(boughtList[i].id, boughtList[i].icon, boughtList[i].title, boughtList[i].amount > 0, false);
            }

            if (_freshBought) {
                IngameStoreUI.OnPurchase();
            } else {
                IngameStoreUI.SetSelection(_sortID, true);
            }

            return false;
        }

        private bool BuyPerCoins(IapItem _item) {
            // With too few coins this returns false and changes nothing; busy is not set on this
            // path because the purchase completes immediately.
            if (coins < _item.coins) {
                return false;
            }

            _item.amount = 1;

            // The coin callback fires with the bought item's id before the bundle contents are
            // applied.
            if (buyWithCoinsCallback != null) {
                buyWithCoinsCallback(_item.id);
            }
            if (_item.bundleContent != null && _item.bundleContent.Length > 0) {
                for (int u = 0; u < _item.bundleContent.Length; ++u) {
                    if (!SetAmount(_item.bundleContent[u], 1)) {
                        //bundle items are not in list and thereby not packed with the bundle -> special IAP
                        SpecialIapHandler.SetIap(_item.bundleContent[u]);
                        if (purchaseCallback != null) {
                            purchaseCallback(_item.bundleContent[u]);
                        }
                    }
                }
            }
            // True selects the item's coin-specific tracking token.
            TrackPurchaseAdjust(_item, true);

            // AddCoins saves and refreshes the coin display on its own; the later Save writes the
            // final state after the list has been rebuilt.
            AddCoins(-_item.coins);

            CountNewItems(true);
            UpdateBundles(_item.id, true);
            NotifyIAPs(false);
            Save();

            busy = false;
            return true;
        }

        /// <summary>
        /// Unlike the lookups that stop at the first hit, this updates every item whose id or
        /// Google SKU equals _id; the return value says whether any item matched.
        /// </summary>
        private bool SetAmount(string _id, int _amount) {
            bool found = false;
            for (int i = 0; i < items.Length; ++i) {
                bool eq = _id.Equals(items[i].id);
                if (!eq) {
                    eq = _id.Equals(items[i].skuGoogle);
                }

                if (eq) {
                    items[i].amount = _amount;
                    found = true;
                }
            }
            return found;
        }

        public void OnFadeOut() {
        }

        public void OnFadeIn() {
            IngameStoreUI.DeactivateAnimator();
        }

        /// <summary>
        /// A withdrawal larger than the balance is refused: with 10 coins, -15 fails because -10
        /// &gt; -15, while -10 passes and leaves 0. A successful change updates the coin display
        /// and saves immediately.
        /// </summary>
        public static bool AddCoins(int _value) {
            if (_value < 0 && -IngameStore.coins > _value) {
                return false;
            }

            IngameStore.coins += _value;
            if (IngameStore.coins < 0) {
                IngameStore.coins = 0;
            }
            IngameStoreUI.UpdateCoins();
            instance.Save();

            return true;
        }

        /// <summary>
        /// Uses the same state mapping as OnInitialized (receipt means purchased,
        /// availableToPurchase means available, otherwise undef) and reads the entries from the
        /// stored storeController.
        /// </summary>
        public static SkuDetails[] GenerateDetails(ProductCollection _products) {
            SkuDetails[] products = new SkuDetails[_products.all.Length];
            for (int i = 0; i < products.Length; ++i) {
                IapState state = IapState.undef;
                if (storeController.products.all[i].receipt != null) {
                    state = IapState.purchased;
                } else if (storeController.products.all[i].availableToPurchase) {
                    state = IapState.available;
                }
                products[i] = new SkuDetails(
                    storeController.products.all[i].definition.id,
                    storeController.products.all[i].metadata.localizedTitle,
                    storeController.products.all[i].metadata.localizedDescription,
                    storeController.products.all[i].metadata.localizedPriceString,
                    storeController.products.all[i].metadata.localizedPrice,
                    state);
            }
            return products;
        }

        /// <summary>
        /// Chooses between the item's two tracking tokens, depending on whether the item was paid
        /// with coins.
        /// </summary>
        private void TrackPurchaseAdjust(IapItem _item, bool _payedWithCoins) {
            RenvefenAdjustIo.LogEvent(_payedWithCoins ? _item.trackingGoogleCoins : _item.trackingGoogle);
        }

        /// <summary>
        /// Returns the time left of the first non-hidden item, in catalogue order, whose timer is
        /// running (strictly between MinValue and MaxValue); MinValue means there is no running
        /// offer or no store.
        /// </summary>
        public static TimeSpan GetSpecialOfferTime() {
            if (instance == null) {
                return TimeSpan.MinValue;
            }

            TimeSpan time = DateTime.Now - instance.timeFirstStart;
            for (int i = 0; i < instance.items.Length; ++i) {
                if (instance.items[i].state == IapState.hidden) {
                    continue;
                }
                TimeSpan t = instance.items[i].GetTimeLeft(time);
                if (t > TimeSpan.MinValue && t < TimeSpan.MaxValue) {
                    return t;
                }
            }

            return TimeSpan.MinValue;
        }

        /// <summary>
        /// An unknown id logs an error, and hidden items or a missing store give MinValue.
        /// Otherwise the raw GetTimeLeft result is returned, which may itself be MinValue or
        /// MaxValue.
        /// </summary>
        public static TimeSpan GetSpecialOfferTime(string _id) {
            if (instance == null) {
                return TimeSpan.MinValue;
            }

            for (int i = 0; i < instance.items.Length; ++i) {
                if (!_id.Equals(instance.items[i].id)) {
                    continue;
                }

                if (instance.items[i].state == IapState.hidden) {
                    return TimeSpan.MinValue;
                }

                TimeSpan time = DateTime.Now - instance.timeFirstStart;
                return instance.items[i].GetTimeLeft(time);
            }

            Debug.LogError("IngameStore - GetSpecialOfferTime() unknown id: " + _id);
            return TimeSpan.MinValue;
        }

        /// <summary>
        /// Copies the display data of the first item with this id into the ref arguments and
        /// returns true; for an unknown id it returns false and leaves the arguments as passed.
        /// </summary>
        public static bool GetIapInfos(string _id, ref Sprite _screenshot, ref string _price, ref int _coins, ref string _description, ref TimeSpan _time, ref int _amount) {
            for (int i = 0; i < instance.items.Length; ++i) {
                if (!_id.Equals(instance.items[i].id)) {
                    continue;
                }

                _screenshot = instance.items[i].screenshot;
                _price = instance.items[i].price;
                _coins = instance.items[i].coins;
                _description = instance.items[i].description;
                _amount = instance.items[i].amount;
                _time = GetSpecialOfferTime(_id);

                return true;
            }

            return false;
        }

        /// <summary>
        /// The clock starts only once: a stored time other than MinValue is kept, so calling this
        /// every session does not restart offers. Offer states are recounted either way.
        /// </summary>
        public static void StartSpecialOfferTimer() {
            if (instance.timeFirstStart == DateTime.MinValue) {
                instance.timeFirstStart = DateTime.Now;
                PlayerPrefs.SetString(savekeyFirstStart, instance.timeFirstStart.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            instance.CountNewItems(true);
        }

        /// <summary>
        /// Marks an item owned from a store receipt. Bundle contents are matched by id only, and
        /// unmatched content ids go to SpecialIapHandler without calling the purchase callback,
        /// unlike OnPurchase.
        /// </summary>
        private static void SetBought(IapItem _item) {
            _item.amount = 1;
            if (_item.bundleContent != null && _item.bundleContent.Length > 0) {
                for (int u = 0; u < _item.bundleContent.Length; ++u) {
                    bool found = false;
                    for (int i = 0; i < instance.items.Length; ++i) {
                        if (instance.items[i].id.Equals(_item.bundleContent[u])) {
                            instance.items[i].amount = 1;
                            found = true;
                        }
                    }

                    if (!found) {
                        SpecialIapHandler.SetIap(_item.bundleContent[u]);
                    }
                }
            }

            //hide available bundles that contain the fresh bought item
            for (int i = 0; i < instance.items.Length; ++i) {
                // Only offers that are available, flagged hideIfContentBought and have bundle
                // content are hidden here; CountNewItems later applies a related rule based on
                // purchased states.
                if (!instance.items[i].hideIfContentBought || instance.items[i].state != IapState.available) {
                    continue;
                }

                if (instance.items[i].bundleContent == null || instance.items[i].bundleContent.Length < 1) {
                    continue;
                }

                if (instance.items[i].Contains(_item.id)) {
                    instance.items[i].state = IapState.hidden;
                }
            }
        }
    }
}
