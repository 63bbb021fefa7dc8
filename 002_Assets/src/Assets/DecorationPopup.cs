/*
 * Scrollable shop list of decorations, built from DecorationManager from the highest index down,
 * with the items the player has not yet seen flagged as new. Clicking an element buys the item,
 * deducts stars, saves and rebuilds the list. Destroying the popup marks all items as known and
 * shows an interstitial ad.
 */
using UnityEngine;

public class DecorationPopup : AdScrollableList, IPurchasableListPopup
{
	public PurchasableListElement prefab;

	protected void Start () 
	{
		AddDecoration();
	}

	protected override void OnDestroy()
	{		
		SaveData save = Game.GetSaveData();
		if(save != null)
		{
			save.numKnownDecoItems = DecorationManager.GetItemCount();
		}

		base.OnDestroy();
		AdmobWrapper.ShowIntertitial();
	}

	void AddDecoration()
	{
		int len = DecorationManager.GetItemCount();
		int numNewItems = len - Game.GetSaveData().numKnownDecoItems;
		// Going from the highest index down, the first numNewItems elements get the new flag.
		// Example: 10 items with 7 known gives 3, so items 9, 8 and 7 are marked new.
		for(int i = len-1; i >= 0; i--)
		{
			PurchasableItem item = DecorationManager.GetItem(i);
			SaveData save = Game.GetSaveData();
			bool hasItem = (save.decoBitmask & item.bitFlag) > 0;
			PurchasableListElement elem = (PurchasableListElement)AddElement(prefab);
			elem.Setup(0, item, hasItem, save.stars, numNewItems > 0, true);

			numNewItems--;
		}
	}
	
	public void OnElementClicked(int _type, PurchasableItem _item, PurchasableListElement _element)
	{
		SaveData save = Game.GetSaveData();
		DecorationManager.Buy(_item);
		save.stars -= _item.price;
		Game.Save();
		SoundPlayer.Instance.Play(ESound.Star);
		ClearList();
		AddDecoration();
	}
}
