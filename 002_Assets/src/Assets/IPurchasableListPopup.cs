/*
 * Callback contract through which a list element reports a click with its type, item and itself.
 */
using UnityEngine;

public interface IPurchasableListPopup 
{
	void OnElementClicked(int _type, PurchasableItem _item, PurchasableListElement _element);
}
