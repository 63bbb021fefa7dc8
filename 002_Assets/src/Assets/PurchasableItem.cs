using UnityEngine;

public class PurchasableItem : MonoBehaviour
{
	public int price;

	// set at runtime by DecorationManager.InitBitmasks
	[HideInInspector]
	public int bitFlag;
}
