/*
 * One row of a scrollable shop list for a PurchasableItem. Setup stores the item and the buyer's
 * state, then fills the row with the name, the price, the new and owned marks, and an affordable
 * or too-expensive background. A click on an affordable row goes to the nearest
 * IPurchasableListPopup among its ancestors.
 */
using UnityEngine;

public class PurchasableListElement : ScrollableListElement
{
	public UITextField nameText;
	public UITextField priceText;
	public UITexture iconNew;
	public UITexture iconOwned;
	public UIButton bgAffordable;
	public UITexture bgTooExpensive;

	private int type;
	private PurchasableItem item;
	private bool hasItem;
	private int stars;
	private bool isNew;
	private bool isEnabled;

	public void Setup(int _type, PurchasableItem _item, bool _hasItem, int _stars, bool _isNew, bool _enabled)
	{
		type = _type;
		item = _item;
		hasItem = _hasItem;
		stars = _stars;
		isNew = _isNew;
		isEnabled = _enabled;
		Populate();
	}

	private bool CanBuy()
	{
		// A row can be bought only when the item is not owned, the row is enabled and the stars
		// reach the price: 5 stars buy a price-5 item, 4 stars don't.
		return !hasItem && stars >= item.price && isEnabled;
	}

	public override void Populate()
	{
		nameText.SetLocalizedText("DECO_" + item.name.ToUpper());
		priceText.SetText(item.price.ToString());
		priceText.gameObject.SetActive(!hasItem);

		iconNew.gameObject.SetActive(isNew);
		iconOwned.gameObject.SetActive(hasItem);
		bgAffordable.gameObject.SetActive(CanBuy());
		bgTooExpensive.gameObject.SetActive(!CanBuy());
	}

	public override void SetOffset(Vector2 _offset)
	{
		GetComponent<UIElement>().offset = _offset;
	}

	public void OnClicked(EventInfo _info)
	{
		if(!CanBuy())
		{
			return;
		}

		for(Transform parent = transform.parent; parent != null; parent = parent.parent)
		{
			IPurchasableListPopup popup = parent.GetComponent<IPurchasableListPopup>();
			if(popup != null)
			{
				popup.OnElementClicked(type, item, this);
				return;
			}
		}
	}
}
