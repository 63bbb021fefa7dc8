/*
 * Keeps a single-instance inventory bar with a fixed number of slots for Item objects created from
 * a prefab. Items store their own slot index. The static helpers go through the instance to find
 * free slots, count filled ones, save and restore slot contents as template ids, and hit-test the
 * bar as a drop zone. Each frame the bar slides open or shut depending on whether the camera moves
 * into or out of overview, except while the menu camera is the target.
 */
using UnityEngine;

public class Inventory : MonoBehaviour {
	
	private uint slotCount = 6;
	private uint itemSize = 110;
	private Vector2 itemOffset = new Vector2(2,-7);
	private GameObject itemsInstance;

	/// <summary>
	/// Starts empty, so the static helpers loop over nothing before EnableItems has run.
	/// </summary>
	private Item[] items = new Item[0];

	private CameraTarget menuCam;
	UIElement bg;

	/// <summary>
	/// Set in Awake; every static method dereferences it, so none of them may run before an
	/// Inventory has woken.
	/// </summary>
	private static Inventory instance;
	private bool open = false;

	private float lastOverviewFactor;

	public void Awake() {
		instance = this;
		bg = gameObject.GetComponent<UIElement>();
		MenuController menuCtrl = GameObject.Find("MenuController").GetComponent<MenuController>();
		menuCam = menuCtrl.menuCamera.gameObject.GetComponent<CameraTarget>();
		
		SetOpen(false);
	}

	/// <summary>
	/// A non-null prefab creates the item set once, and null destroys it. A second non-null call
	/// while items exist does nothing. The items array is gathered from the whole scene, not only
	/// from the new instance.
	/// </summary>
	public void EnableItems(GameObject _prefab) {
		if (_prefab != null && itemsInstance == null) {
			Debug.Log("create icons from prefab: " + _prefab);
			itemsInstance = (GameObject) Instantiate(_prefab);
			items = (Item[])FindObjectsOfType(typeof(Item));
		} else if (_prefab == null && itemsInstance != null) {
			Debug.Log("delete all items");
			DestroyImmediate(itemsInstance);
			itemsInstance = null;
			items = new Item[0];
		}
	}

	public void OnEnable() {
		SetOpen(open);

		for (int i = 0, iMax = items.Length; i < iMax; i++) {
			// Each item sits under a parent that also holds its model, so the whole parent is
			// toggled together with the bar.
			Utils.SetActiveRecursively(items[i].transform.parent.gameObject, true);
			items[i].LateUIUpdate();
		}
	}

	public void OnDisable() {
		for (int i = 0, iMax = items.Length; i < iMax; i++) {
			Item item = items[i];
			if (item != null) {
				Utils.SetActiveRecursively(item.transform.parent.gameObject, false);
			}
		}
	}

	public void Update() {
		CheckAutoHide();
	}

	public void ApplyItemPos(Item _item) {
		// Slots run left to right. With itemSize 110 and offset x 2, slot 3 sits at the bar's x
		// plus 332.
		_item.screenPos.x = bg.GetAccumulatedPosition().x + _item.slot * itemSize + itemOffset.x;
		_item.screenPos.y = bg.GetAccumulatedPosition().y + itemOffset.y;
	}

	public static int GetFirstFreeSlot() {
		// Slots held by items in inventory state are marked taken, and the lowest remaining index
		// wins; -1 means every slot is taken.
		bool[] freeSlots = new bool[instance.slotCount];

		for (int slot = 0; slot < freeSlots.Length; slot++) {
			freeSlots[slot] = true;
		}

		foreach (Item item in instance.items) {
			if (item.GetItemState() == ItemState.InventoryItem && item.slot != -1) {
				freeSlots[item.slot] = false;
			}
		}

		for (int slot = 0; slot < freeSlots.Length; slot++) {
			if (freeSlots[slot]) {
				return slot;
			}
		}

		return -1;
	}

	public static int[] GetItemSlots() {
		// Builds one entry per slot, holding the occupying item's template id or -1 when empty;
		// SetItemSlots reads this same form back.
		int[] slots = new int[instance.slotCount];

		for (int slot = 0; slot < slots.Length; slot++) {
			slots[slot] = -1; // default: we don't have anything in this slot

			for (int i = 0; i < instance.items.Length; i++) {
				if (instance.items[i].slot == slot) {
					slots[slot] = instance.items[i].template.id;
					break;
				}
			}
		}

		Debug.Log("GetItemSlots: " + Utils.IntArrayToString(slots));
		return slots;
	}

	public static void SetItemSlots(int[] slots) {
		Debug.Log("SetItemSlots: " + Utils.IntArrayToString(slots));

		// Every item is first cleared to slot -1, then placed in the first slot whose saved id
		// matches its template id. Items whose id is absent keep slot -1.
		for (int i = 0; i < instance.items.Length; i++) {
			// deactivate this item for now
			instance.items[i].slot = -1;
			
			// loop through the slots to find one with our id
			for (int slot = 0; slot < slots.Length; slot++) {
				if (slots[slot] == instance.items[i].template.id) {
					instance.items[i].SetItemState(ItemState.InventoryItem);
					// SetItemState may already have picked a free slot of its own; this line
					// overwrites it with the saved slot.
					instance.items[i].slot = slot;
					break;
				}
			}
		}
	}

	public static DropZone Get2DDropZoneUnderPoint(int _x, int _y) {
		GUITexture _guiTexture = instance.bg.gameObject.GetComponent<GUITexture>();
		// Only the bar's own GUITexture is hit-tested, and the DropZone returned is the one on the
		// inventory object itself.
		if (_guiTexture.HitTest(new Vector2(_x, _y))) {
			DropZone dz = instance.transform.GetComponent<DropZone>();
			return dz;
		}

		return null;
	}

	public static bool IsFull() {
		int itemCount = GetVisibleItemCount();
		// Compares against slotCount, so with six slots the bar is full once six items are in
		// inventory state with a slot.
		return itemCount >= instance.slotCount;
	}

	public static Inventory GetInstance() {
		return instance;
	}
	
	public static Item[] GetItems() {
		return instance.items;
	}

	public static int GetVisibleItemCount() {
		int count = 0;

		foreach (Item item in instance.items) {
			if (item.GetItemState() == ItemState.InventoryItem && item.slot != -1) {
				count++;
			}
		}

		return count;
	}

	void CheckAutoHide() {
		// always open in menu (or checkout)
		if (menuCam == CameraControl.GetInstance().currentTarget) {
			return;
		}
		
		float overviewFactor = CameraControl.GetInstance().GetOverviewFactor();

		// The bar reacts to the direction of camera movement, not to the level. A rising overview
		// factor closes it, a falling one opens it, and a steady factor leaves whatever the player
		// chose with ToggleHide.
		bool overviewFactorChanged = lastOverviewFactor != overviewFactor;
		if (overviewFactorChanged) {
			bool movingToOverview = overviewFactor > lastOverviewFactor;
			SetOpen(!movingToOverview);
		}

		lastOverviewFactor = overviewFactor;
	}

	public static void StopDrag() {
		for (int i = 0, iMax = instance.items.Length; i < iMax; i++) {
			instance.items[i].CancelDrag();
		}
	}

	public void ToggleHide(EventInfo _info) {
		SetOpen(!open);
	}

	private void SetOpen(bool _open) {
		// doIt skips the animation when the state does not change, so repeated calls never replay
		// Show or Hide. Awake's SetOpen(false) therefore plays nothing, because open already
		// starts false.
		bool doIt = open != _open;
		open = _open;
		UIAnimation uiAnim = gameObject.GetComponent<UIAnimation>();
		if (open) {
			if (doIt) {
				uiAnim.Show();
			}
		} else {
			if (doIt) {
				uiAnim.Hide();
			}
		}
	}
}
