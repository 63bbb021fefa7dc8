/*
 * Static access point for the scene's decoration items. Each item gets a bit flag from its array
 * index, and the save's decoBitmask records which items are owned. Awake stores the instance and
 * hides everything. OnGameStarted then assigns the flags and shows the owned items. Buy sets an
 * item's bit and refreshes the display.
 */
using UnityEngine;

public class DecorationManager : MonoBehaviour 
{
	public int defaultCountForSavegame;
	public PurchasableItem[] items;
	
	private static DecorationManager instance;
	
	void Awake()
	{
		instance = this;
		HideAll();
	}
	
	public static void OnGameStarted()
	{
		instance.Init();
	}
	
	public static void InitBitmasks()
	{
		for(int i = 0; i < instance.items.Length; i++)
		{
			// Example: the item at index 3 gets flag 8. An int mask holds at most 32 distinct
			// flags.
			instance.items[i].bitFlag = 1 << i;
		}
	}
	
	void Init()
	{
		InitBitmasks();
		UpdateItems();
	}

	public static int GetItemCount()
	{
		return instance.items.Length;
	}

	public static PurchasableItem GetItem(int _index)
	{
		return instance.items[_index];
	}

	public static int GetDefaultCountForSavegame()
	{
		return instance.defaultCountForSavegame;
	}
	
	public static void UpdateItems()
	{
		SaveData save = Game.GetSaveData();
		if(save == null)
		{
			return;
		}
		
		for(int i = 0; i < instance.items.Length; i++)
		{
			PurchasableItem item = instance.items[i];
			bool hasItem = (item.bitFlag & save.decoBitmask) > 0;
			Utils.SetActiveRecursively(item.gameObject, hasItem);
			
			MuteButton3D mute = item.GetComponent<MuteButton3D>();
			if(mute != null && hasItem)
			{
				// Owned items that carry a mute button start silent when shown.
				mute.SetEnabled(false);
			}
		}
	}
	
	public static void Buy(PurchasableItem deco)
	{
		SaveData save = Game.GetSaveData();
		if(save == null)
		{
			print("cannot buy decoration because savegame is null!");
			return;
		}
		
		if(save.stars < deco.price)
		{
			print("not enough stars to buy item");
			return;
		}
		
		// Only the ownership bit is set here; stars are checked but not deducted.
		save.decoBitmask |= deco.bitFlag;
		UpdateItems();
	}
	
	public static void HideAll()
	{
		for(int i = 0; i < instance.items.Length; i++)
		{
			Utils.SetActiveRecursively(instance.items[i].gameObject, false);
		}
	}
}
