/*
 * Adds the cross-promotion banner as a list element, but only when CrossPromoTextureAvailable
 * allows it.
 */
using UnityEngine;

public class AdScrollableList : ScrollableList
{
	public AdScrollableListElement bannerPrefab;

	public void AddCrossPromoBanner()
	{
		if (AdScrollableListElement.CrossPromoTextureAvailable())
		{
			AdScrollableListElement e = (AdScrollableListElement) AddElement(bannerPrefab);
			e.Populate();
		}
	}
}
