/*
 * Builds the notification for the first premium animal type in typeInfos order that has not been
 * bought yet. It puts that type's localized store name, keyed STOREITEM_ plus the upper-cased type
 * name, into the %s slot. It returns null when no type qualifies.
 */
using UnityEngine;

public class UnpurchasedInappNotification : NotificationInfo {

	public string locaId;

	public override string GetLocalizedMessage() {

		AnimalFactory factory = Game.GetAnimalFactory();

		for (int i = 0; i < factory.typeInfos.Count; i++) {
			
			AnimalType t = factory.typeInfos[i].type;
			
			Debug.Log("checking inapp type:"+t);
			
			if (factory.IsPremiumType(t) && !factory.HasPurchasedPremiumType(t)) {
				
				Debug.Log("notification required for unpuchased premium type: "+t);
				
				string text = LocaManager.GetString(locaId);
				string replacement = "STOREITEM_"+t.ToString().ToUpper();
				
				text = text.Replace("%s", LocaManager.GetString(replacement));

				Debug.Log("unpurchased animal text: "+ text);
				
				return text;
			}
		}

		return null;
	}
}
