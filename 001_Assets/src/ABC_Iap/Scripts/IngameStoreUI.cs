/*
 * Runs the in-game store screen through static methods that all act on one instance: the last
 * IngameStoreUI to run Awake. Its state (off, start button only, or open store) drives the
 * Animator's "start" and "store" bools, the canvas sorting order and
 * IngameStore.StoreVisibilityCallback. Leaving the store reports it hidden only after hideDelay
 * seconds, through a coroutine. Entries are copies of a hidden prefab placed in a grid panel whose
 * width grows with the entry count. While IngameStore is busy, Update cycles the index behind
 * GetBusyString.
 */
namespace Store
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using System.Collections.Generic;
    using System.Collections;
    using System;

    public class IngameStoreUI : MonoBehaviour
    {
        public GameObject entryPrefab;
        public IngameStoreEntry specialEntry;
        public bool instantHideStartButton = false;
        public Text textCoins;
        public EventSystem eventSystem;
        public Canvas canvasSetOrder;
        public int canvasOrderBack = 0;
        public IngameStoreSelection selection;
        public RectTransform panel;
        public GameObject btnStart;
        public GameObject btnClose;
        public GameObject btnRestore;
        public GameObject header;
        public GameObject background;
        public GameObject scroll;
        public Text textNewItemsNotifier;

        public float sizeEntries = 190;
        public float busySpeed = 1.2f;
        public float hideDelay = 1.0f;
        public string offlineString = "---";
        public int canvasOrderFront = 2;
        public enum OnlineState
        {
            undef = 0,
            offline,
            busy,
            online
        };
        public enum StoreState
        {
            off = 0,
            start = 1,
            store = 2,
        };
        /// <summary>
        /// Starts as off, the enum's zero value; SetState compares against it to skip repeated
        /// transitions.
        /// </summary>
        public static StoreState state { get; protected set; }
        private float busyCounter;
        public static bool visible { get; protected set; }
        private static IngameStoreUI instance;
        private static int busyIndex;
        private static string[] busyStrings = { "", ".", "..", "..." };
        private List<IngameStoreEntry> listEntries;
        /// <summary>
        /// Cached in Awake and used by Close and SetState without a check, so those need Awake to
        /// have run.
        /// </summary>
        private static Animator animator;

        void Awake()
        {
            instance = this;
            listEntries = new List<IngameStoreEntry>();
            // Called after instance is set, so its null check passes and the notifier starts
            // hidden with 0.
            SetNumNewItems(0);

            animator = GetComponent<Animator>();
            // The template stays inactive so it never shows itself; AddEntry activates each copy.
            instance.entryPrefab.SetActive(false);

            if (instance.textCoins != null)
            {
                instance.textCoins.text = IngameStore.coins.ToString();
            }
        }

        void Start()
        {
            btnRestore.SetActive(false);
        }

        void Update()
        {
            if (IngameStore.busy)
            {
                // At busySpeed 1.2 the index advances about 1.2 steps per second, so the four
                // strings cycle in roughly 3.3 seconds; the counter wraps to 0 when it reaches the
                // array length.
                instance.busyCounter += instance.busySpeed * Time.deltaTime;
                if (instance.busyCounter >= busyStrings.Length)
                {
                    instance.busyCounter = 0;
                }
                busyIndex = (int)instance.busyCounter;
            }
        }

        public void OnClick(GameObject _obj)
        {
            if (_obj == null)
            {
                Debug.LogError("IngameStoreUI: OnClick(null)");
                return;
            }
            // While FocusManager is locked, clicks are ignored unless the store is already open.
            if (FocusManager.locked && state != StoreState.store)
            {
                Debug.Log("IngameStoreUI: OnClick, but FocusManager is locked!");
                return;
            }

            // Any object with an IngameStoreButton counts as a purchase, and this is checked
            // before the fixed buttons; coinButton selects payment in coins.
            IngameStoreButton isb = _obj.GetComponent<IngameStoreButton>();
            if (isb != null)
            {
                IngameStore.OnBuy(isb.id, isb.coinButton);
            }
            else if (_obj == btnStart)
            {
                Show();
            }
            else if (_obj == btnClose)
            {
                Close();
            }
            else if (_obj == btnRestore)
            {
                IngameStore.Restore();
            }
        }

        public void OnClose()
        {
            Close();
        }

        public static IngameStoreEntry AddEntry(string _id, Sprite _sprite, string _title, bool _bought, bool _timer)
        {
            if (instance.entryPrefab == null)
            {
                Debug.LogError("IngameStore AddEntry: prefab allready deleted");
                return null;
            }
            GameObject newEntry = Instantiate(instance.entryPrefab);
            newEntry.SetActive(true);
            // Passing false for worldPositionStays makes the copy take its placement from the
            // panel's layout instead of keeping its world position.
            newEntry.transform.SetParent(instance.panel, false);
            IngameStoreEntry ise = newEntry.GetComponent<IngameStoreEntry>();
            ise.Init(_id, _sprite, _title, _bought, _timer);
            Debug.Log("IngameStore AddEntry: " + _id + " " + _title);
            instance.listEntries.Add(ise);

            GridLayoutGroup grid = instance.panel.GetComponent<GridLayoutGroup>();
            if (grid != null)
            {
                Vector2 x = instance.panel.sizeDelta;
                // Width = (cell + spacing) × entry count + left padding. For example, cell 180,
                // spacing 10, 3 entries and padding 20 give 590; the height is kept.
                instance.panel.sizeDelta = new Vector2((grid.cellSize.x + grid.spacing.x) * instance.listEntries.Count + grid.padding.left, x.y);
            }

            return ise;
        }

        public static void ClearList()
        {
            Debug.Log("IngameStore: ClearList");
            // Destroys every listed entry object and then starts a new list. The template is never
            // added to the list, so it survives.
            instance.specialEntry.gameObject.SetActive(false);
            for (int i = 0; i < instance.listEntries.Count; i++)
            {
                Destroy(instance.listEntries[i].gameObject);
            }
            instance.listEntries = new List<IngameStoreEntry>();
        }

        public static void RemoveEntry(string _id)
        {
            for (int i = 0; i < instance.listEntries.Count; i++)
            {
                // Drops only the first list entry with a matching id, compared with ordinal
                // Equals; the entry's GameObject is not destroyed here.
                if (instance.listEntries[i].id.Equals(_id))
                {
                    instance.listEntries.RemoveAt(i);
                    return;
                }
            }
        }

        public static string GetBusyString()
        {
            return busyStrings[busyIndex];
        }

        public static string GetOfflineString()
        {
            return instance.offlineString;
        }

        public static void SetNumNewItems(int _num)
        {
            // Calls made before any instance has run Awake are ignored.
            if (instance == null)
            {
                return;
            }
            if (instance.textNewItemsNotifier == null)
            {
                Debug.LogError("IngameStore - SetNumNewItems: no textNewItemsNotifier found!");
                return;
            }
            // The notifier's parent object is shown only for positive counts; the text is updated
            // either way.
            instance.textNewItemsNotifier.transform.parent.gameObject.SetActive(_num > 0);
            instance.textNewItemsNotifier.text = _num.ToString();
        }

        public static void Show()
        {
            // Refreshes bundles with no particular item, then opens the store with true, so
            // SetState hides specialEntry.
            IngameStore.UpdateBundles(string.Empty, false);
            SetState(StoreState.store, true);
            FlurryHandler.LogEvent("ShopButton");
        }

        public static void Show(string _item)
        {
            // specialEntry is hidden only when UpdateBundles returns false. The checks that follow
            // only log; the store opens whatever they find.
            SetState(StoreState.store, !IngameStore.UpdateBundles(_item, false));
            if (IngameStore.busy)
            {
                Debug.Log("IngameStore: Show (but busy)");
            }
            else if (!OnlineTester.online)
            {
                Debug.Log("IngameStore: Show (but not online)");
            }
            else if (!IngameStore.initialized)
            {
                Debug.Log("IngameStore: Show (but not initialized)");
            }
        }

        public static void ShowStartButton(bool _show)
        {
            SetState(_show ? StoreState.start : StoreState.off, false);
        }

        public static void Close()
        {
            // The "start" bool still holds whether the start button was showing before the store
            // opened, so closing returns to that state instead of going fully off.
            if (animator.GetBool("start"))
            {
                SetState(StoreState.start, false);
            }
            else
            {
                SetState(StoreState.off, false);
            }

            SetNumNewItems(0);
        }

        protected static void SetState(StoreState _state, bool _activateHeader)
        {
            if (instance == null)
            {
                return;
            }

            if (instance.canvasSetOrder != null)
            {
                // The sorting order is applied before the same-state check, so even a repeated
                // call refreshes it; only the store state uses canvasOrderFront.
                instance.canvasSetOrder.sortingOrder = (_state == StoreState.store ? instance.canvasOrderFront : instance.canvasOrderBack);
            }

            Debug.Log("IngameStore: state from " + state.ToString() + " to " + _state.ToString());
            // A request for the current state stops here, so no animation or callback fires twice.
            if (state == _state)
            {
                return;
            }

            if (_activateHeader)
            {
                instance.specialEntry.gameObject.SetActive(false);
            }

            // Entering the store leaves "start" untouched, and Close later reads it to decide
            // where to return.
            switch (_state)
            {
                case StoreState.start:
                    animator.SetBool("start", true);
                    break;
                case StoreState.off:
                    animator.SetBool("start", false);
                    break;
            }
            animator.SetBool("store", _state == StoreState.store);

            // Checks the new state first and then the old one. Entering the store reports true at
            // once; leaving it reports false after hideDelay. state is assigned last so its old
            // value is still readable here.
            if (_state == StoreState.store && IngameStore.StoreVisibilityCallback != null)
            {
                IngameStore.StoreVisibilityCallback(true);
            }
            else if (state == StoreState.store && IngameStore.StoreVisibilityCallback != null)
            {
                instance.StartCoroutine(instance.StartVisibilityCallbackTimer());
            }
            state = _state;
        }

        public IEnumerator StartVisibilityCallbackTimer()
        {
            // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the report never
            // arrives.
            yield return new WaitForSeconds(hideDelay);
            Debug.Log("StartVisibilityCallbackTimer done");
            IngameStore.StoreVisibilityCallback(false);
            visible = false;
        }

        public static void DeactivateAnimator()
        {
        }
        public static void LockStartButton(bool _lock)
        {
            if (instance == null)
            {
                return;
            }

            Button _button = instance.btnStart.GetComponent<Button>();
            if (_button != null)
            {
                // Only changes interactable; the start button stays visible.
                _button.interactable = !_lock;
            }
        }
        public static void UpdateCoins()
        {
            if (instance != null && instance.textCoins != null)
            {
                instance.textCoins.text = IngameStore.coins.ToString();
            }
        }

        public static void SetSelection(string _id, bool _selectButton)
        {
            if (string.IsNullOrEmpty(_id))
            {
                Debug.LogError("IngameStoreUI SetSelection unknown");
                return;
            }

            // While IngameStore is busy the detail panel is left unchanged, but the list button is
            // still selected.
            if (!IngameStore.busy)
            {
                instance.selection.SetData(_id);
            }

            if (_selectButton)
            {
                for (int i = 0; i < instance.listEntries.Count; i++)
                {
                    if (instance.listEntries[i].id.Equals(_id))
                    {
                        instance.listEntries[i].Select();
                        return;
                    }
                }
            }
        }

        public static void OnPurchase()
        {
            instance.selection.OnPurchase();
        }

        IEnumerator SelectButtonLater(Button _button)
        {
            yield return new WaitForSeconds(1f);
            // Clearing first forces a fresh selection event, since the EventSystem ignores a
            // request to select the object that is already selected.
            eventSystem.SetSelectedGameObject(null);
            eventSystem.SetSelectedGameObject(_button.gameObject);
        }

        public static void SetScrollOffset(float _offset)
        {
            GridLayoutGroup grid = instance.panel.GetComponent<GridLayoutGroup>();
            if (grid == null)
            {
                Debug.LogError("SetScrollOffset - GridLayoutGroup not found");
                return;
            }

            // The left padding becomes the offset minus 2, rounded; for example 166.7 gives 165,
            // and the other sides are kept. AddEntry's width calculation uses this padding.
            grid.padding = new RectOffset(Mathf.RoundToInt(_offset - 2), grid.padding.right, grid.padding.top, grid.padding.bottom);
        }
    }
}
