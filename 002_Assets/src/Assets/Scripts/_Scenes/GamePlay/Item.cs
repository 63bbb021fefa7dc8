/*
 * An item is either a 3D model in the world or on a shelf, or a 2D icon in the inventory or under
 * the finger while dragged. Finger presses request focus from the focus manager. Once focus is
 * granted, a drag switches the state to Dragging and moves the icon with the finger. On release,
 * the item looks for a drop zone, first in the inventory bar and then by ray cast, and takes its
 * new state from the zone type. SetItemState keeps the slot rules, and UpdatePosition, reached
 * through LateUIUpdate, shows the model or the icon to match the state.
 */
using UnityEngine;

public class Item : MonoBehaviour, IFocusHandler, ILateUIUpdate {
	/// <summary>
	/// -1 marks no inventory slot; GetFirstFreeSlot and the visible item count skip such items.
	/// </summary>
	public int slot = -1;
	
	public ItemTemplate template;

	[HideInInspector]
	public Vector2 screenPos = Vector2.zero;
	
	private Vector3 shelfSpacePos;
	private Vector3 worldSpacePos;

	private GameObject model;
	private Transform modelTrans;
	private ItemState itemState = ItemState.WorldItem;
	/// <summary>
	/// The state before the current drag, restored when a drop is rejected or the drag is
	/// cancelled.
	/// </summary>
	private ItemState lastItemState = ItemState.WorldItem;
	private GUITexture gfx;
	/// <summary>
	/// Set only when focus is granted; drag events are ignored until then, and CancelDrag clears
	/// it.
	/// </summary>
	private bool dragStarted = false;
	private UITextField uitext;
	private UIElement uiElement;
	/// <summary>
	/// The base zIndex is captured here so dragging can raise the icon and later restore it.
	/// </summary>
	private int zIndex;
	private Vector2 fingerPos;

	public void Awake() {
		// The model is looked up through the parent, so an Item must sit under an object with a
		// MeshRenderer among its children.
		MeshRenderer renderer = transform.parent.GetComponentInChildren<MeshRenderer>();
		model = renderer.gameObject;
		modelTrans = model.transform;

		uitext = GetComponentInChildren<UITextField>();
		uitext.enabled = false;
		uiElement = GetComponent<UIElement>();
		zIndex = uiElement.zIndex;
		
		// Both positions start at the model's placement. Nothing below changes shelfSpacePos, so a
		// shelf drop puts the model back at this starting point.
		worldSpacePos = modelTrans.position;
		shelfSpacePos = modelTrans.position;
		
		// The icon texture component is added at runtime rather than expected on the object.
		gfx = gameObject.AddComponent<GUITexture>();

		screenPos = Vector2.zero;
		
		UpdateTexture();
	}
	
	public void LateUIUpdate() {
		UpdatePosition();
	}
	
	private void UpdateTexture() {
		if (template == null) {
			Debug.LogError("item inited without template and without texture");
			return;
		}
		Texture2D tex = template.icon;
		gfx.texture = tex;

		UpdatePosition();
	}

	private void UpdatePosition() {
		if (Is3DItem()) {
			// 3D path: move the model to its world or shelf point and hide the icon.
			Vector3 newPos = Vector3.zero;
			if (itemState == ItemState.WorldItem) {
				newPos = worldSpacePos;
			} else if (itemState == ItemState.ShelfItem) {
				newPos = shelfSpacePos;
			}

			if (!model.activeInHierarchy) {
				Utils.SetActiveRecursively(model, true);
			}
			if (modelTrans.position != newPos) {
				modelTrans.position = newPos;
			}

			screenPos = Vector2.zero;
			gfx.enabled = false;
		} else {
			// 2D path: hide the model, place the icon in its slot when in inventory, and size the
			// inset to the texture scaled by UIScaleManager. A missing texture gives a zero-size
			// rect.
			if (model.activeInHierarchy) {
				Utils.SetActiveRecursively(model, false);
			}

			if (itemState == ItemState.InventoryItem) {
				Inventory.GetInstance().ApplyItemPos(this);
			}

			gfx.enabled = true;
			int w = 0, h = 0;
			if(gfx.texture != null) {
				w = gfx.texture.width;
				h = gfx.texture.height;
			}
				
			Rect r = new Rect(screenPos.x, screenPos.y, w, h);
			gfx.pixelInset = UIScaleManager.ApplyScaleInfo(r);

			if (itemState == ItemState.Dragging) {
				// Adding 1000 keeps the dragged icon drawn above the other icons.
				uiElement.zIndex = this.zIndex + 1000;
			} else {
				uiElement.zIndex = this.zIndex;
			}

			if (itemState == ItemState.Dragging) {
				uiElement.position.x = screenPos.x;
				uiElement.position.y = screenPos.y;
			}
		}
	}

	private void SetScreenPosFromFingerPos(Vector2 _fingerPos) {
		// The argument is ignored; the position is always read fresh from Utils.GetFingerPos.
		fingerPos = Utils.GetFingerPos();
		
		Rect r = new Rect(fingerPos.x, fingerPos.y, 0, 0);
		r = UIScaleManager.ReverseApplyScaleInfo(r);
		int w = 0, h = 0;
		if(gfx.texture != null) {
			w = gfx.texture.width;
			h = gfx.texture.height;
		}
		// Centres the icon on the finger. A 64 by 64 texture at a reverse-scaled finger point of
		// 300,200 gives screenPos 268,168.
		screenPos.x = r.x - w/2;
		screenPos.y = r.y - h/2;
	}

	private bool Is3DItem() {
		return itemState == ItemState.ShelfItem || itemState == ItemState.WorldItem;
	}
	
	public ItemState GetItemState() {
		return itemState;
	}

	public void SetItemState(ItemState _state) {
		if (_state == itemState) {
			return;
		}
		// When the bar is full, a move to inventory puts the item on the shelf instead and returns
		// early, skipping the label and position updates below.
		if (_state == ItemState.InventoryItem) {
			if (Inventory.IsFull()) {
				this.itemState = ItemState.ShelfItem;
				if (uitext != null) {
					uitext.enabled = false;
				}
				return;
			}

			// The item is not yet in inventory state here, so GetFirstFreeSlot does not count this
			// item's own slot.
			slot = Inventory.GetFirstFreeSlot();
			this.itemState = ItemState.InventoryItem;
		} else {
			this.itemState = _state;
			slot = -1;
		}

		// Inside this branch Is3DItem is true, so the parent renderer is switched on.
		if (Is3DItem()) {
			Transform parent = transform.parent;
			if (parent != null && parent.GetComponent<Renderer>() != null) {
				parent.GetComponent<Renderer>().enabled = Is3DItem();
			}
		}

		if (uitext != null) {
			// The label is shown only while dragging.
			bool grayed = itemState == ItemState.Dragging;
			uitext.transform.gameObject.SetActive(grayed);
			uitext.enabled = grayed;
			// The stored fingerPos is passed in, but the callee reads the finger position again
			// anyway.
			SetScreenPosFromFingerPos(fingerPos);
			uiElement.ForceUiUpdate();
		}
	}

	public Vector3 GetWorldSpacePos() {
		return worldSpacePos;
	}
	
	public GameObject GetModel() {
		return model;
	}

	public void OnEnable() {
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerUp += OnFingerUp;
		FingerGestures.OnFingerDragBegin += OnDragBegin;
		FingerGestures.OnFingerDragMove += OnDragMove;
		FingerGestures.OnFingerDragEnd += OnDragEnd;
		uitext.enabled = false;
	}

	public void OnDisable() {
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerUp -= OnFingerUp;
		FingerGestures.OnFingerDragBegin -= OnDragBegin;
		FingerGestures.OnFingerDragMove -= OnDragMove;
		FingerGestures.OnFingerDragEnd -= OnDragEnd;
	}
	
	public void OnFingerDown(int _fingerIndex, Vector2 _fingerPos) {
		Vector2 pos = Utils.GetFingerPos();
		Vector3 posInfo = new Vector3(pos.x, pos.y, 0);

		// An icon hit wins with high focus priority, but only in inventory state. Otherwise the
		// model is checked through the ray cast, with low priority, for states other than
		// inventory.
		bool requestFocus = gfx.HitTest(posInfo) && itemState == ItemState.InventoryItem;
		if (requestFocus) {
			print("clicked item texture: " + gameObject);
			FocusManager.RequestFocus(this, FocusPriority.High);
		} else {
			GameObject obj = ClickRayCast.GetDownObject();
			bool isSelfMesh = obj == model && itemState != ItemState.InventoryItem;
			if (isSelfMesh) {
				print("clicked item mesh: " + gameObject);
				FocusManager.RequestFocus(this, FocusPriority.Low);
			}
		}
	}
	
	public void OnFingerUp(int _fingerIndex, Vector2 _fingerPos, float _timeHeldDown) {
		if (_fingerIndex != 0) {
			return;
		}

		// Lifting the finger without a drag in progress releases the pending focus and clears
		// dragStarted, so a later drag does not pick up a stale press.
		if (this.itemState != ItemState.Dragging) {
			CancelDrag();
		}
	}

	public void OnGetFocus() {
		dragStarted = true;
		
		// A water fetch is counted when a drink item is taken from the shelf.
		if (template.targetType == AnimalTargetType.Drink) {
			if (itemState == ItemState.ShelfItem) {
				Debug.Log("numFetchedWater++");
				Game.GetSaveData().achievementData.numFetchedWater++;
			}
		}
	}

	public void OnDragBegin(int _fingerIndex, Vector2 _fingerPos, Vector2 _startPos) {
		if (_fingerIndex != 0) {
			return;
		}

		if (dragStarted) {
			print("drag begin: " + gameObject.transform.parent.name);
			// The state before Dragging is remembered so a rejected drop can return to it.
			lastItemState = itemState;
			SetItemState(ItemState.Dragging);
			
			// Taking an item from the world or a shelf plays the unlocked sound; taking it from
			// the inventory plays the inventory-in sound.
			if (lastItemState == ItemState.WorldItem || lastItemState == ItemState.ShelfItem) {
				SoundPlayer.Instance.Play(ESound.Item_Inventory_UnLocked);
			} else {
				SoundPlayer.Instance.Play(ESound.Item_Inventory_In);
			}

			Vector2 newFingerPos = Utils.GetFingerPos();
			SetScreenPosFromFingerPos(newFingerPos);
		}
	}
	
	public void OnDragMove(int _fingerIndex, Vector2 _fingerPos, Vector2 _delta) {
		if (_fingerIndex != 0) {
			return;
		}

		if (itemState == ItemState.Dragging) {
			Vector2 newFingerPos = Utils.GetFingerPos();
			SetScreenPosFromFingerPos(newFingerPos);
		}
	}

	public void OnDragEnd(int _fingerIndex, Vector2 _fingerPos) {
		if (_fingerIndex != 0) {
			return;
		}

		if (itemState != ItemState.Dragging) {
			return;
		}
		
		DropZone dropZone;
		Vector2 newFingerPos = Utils.GetFingerPos();
		// The inventory bar is checked first, so a drop over the bar goes to the inventory even
		// when a world object lies behind it.
		dropZone = Inventory.Get2DDropZoneUnderPoint((int)newFingerPos.x, (int) newFingerPos.y);
		if (dropZone == null) {
			GameObject obj = null;
			obj = ClickRayCast.GetObjectUnderPoint((int)newFingerPos.x, (int)newFingerPos.y);
			if (obj != null) {
				dropZone = obj.GetComponent<DropZone>();
			}
		}

		OnItemDropped(dropZone);

		// If OnItemDropped has already left Dragging, this only releases focus and clears
		// dragStarted; otherwise it restores the previous state.
		CancelDrag();
	}

	public void CancelDrag() {
		if(dragStarted) {
			dragStarted = false;

			FocusManager.ReleaseFocus(this);
			
			if (itemState == ItemState.Dragging) {
				SetItemState(lastItemState);
			}
		}
	}
	
	private void OnItemDropped(DropZone _dropZone) {
		// A drop with no zone gives Unknown, which returns the item to its previous state.
		DropZoneType type = _dropZone != null ? _dropZone.dropZoneType : DropZoneType.Unknown;
		print("dropped on dropzone: " + _dropZone + " which has type: " + type + "");
		switch (type) {
		case DropZoneType.Unknown:
			SetItemState(lastItemState);
			break;
		case DropZoneType.Inventory:
			// Dropping an item back on the bar gives it the first free slot, not necessarily its
			// old one.
			SetItemState(ItemState.InventoryItem);
			SoundPlayer.Instance.Play(ESound.Item_Inventory_In);
			break;
		case DropZoneType.Shelf:
			if (IsTypeAllowed(_dropZone)) {
				SetItemState(ItemState.ShelfItem);

				// Dirt items dropped on an allowed shelf count as waste put in the bin.
				if (template.targetType == AnimalTargetType.Dirt) {
					SoundPlayer.Instance.Play(ESound.Item_Bin_Down, _dropZone.transform.position);
					Game.GetSaveData().achievementData.numPutWasteToBin++;
				} else {
					SoundPlayer.Instance.Play(ESound.Item_Inventory_UnLocked);
				}
			} else {
				SetItemState(lastItemState);
				Debug.Log("going back to last item state: " + lastItemState);
				SoundPlayer.Instance.Play(ESound.Item_Inventory_Out);
			}
			break;
		case DropZoneType.World:
			SetItemState(ItemState.WorldItem);
			// The new world point is the last hit from ClickRayCast.
			worldSpacePos = CalculateWorldSpacePos();
			break;
		case DropZoneType.Custom:
			SetItemState(ItemState.WorldItem);
			worldSpacePos = CalculateWorldSpacePos();
			// The custom zone receives the item through SendMessage, after the item has already
			// become a world item at the hit point.
			_dropZone.gameObject.SendMessage("OnItemDropped", this);
			break;
		}
	}

	private Vector3 CalculateWorldSpacePos() {
		RaycastHit hitInfo = ClickRayCast.GetHitInfo();
		print("dropped free item at " + hitInfo.point);
		
		return hitInfo.point;
	}

	private bool IsTypeAllowed(DropZone _dropZone) {
		for (int i = 0; i < _dropZone.allowedTypes.Length; i++) {
			if (template.targetType == _dropZone.allowedTypes[i]) {
				return true;
			}
		}
		Debug.Log("type is not allowed on this dropzone!");
		return false;
	}

	public bool IsForAnimalType(AnimalType _type) {
		// Matches when the template's main type is All or equals the given type, and otherwise
		// falls back to the alternate list.
		if (template.properties.animalType == AnimalType.All || _type == template.properties.animalType) {
			return true;
		}

		return template.IsForAnimal(_type);
	}
}
