/*
 * Fulfilled when any inventory item with the template id has a slot other than -1.
 */
using UnityEngine;

public class ConditionItemInInventory : QuestCondition {

    public int itemTemplateId;

    public override bool IsFulfilled() {

        Item[] items = Inventory.GetItems();
        for (int i = 0; i < items.Length; i++) {

            if (items[i].template.id == itemTemplateId && items[i].slot != -1) {

                return true;
            }
        }

        return false;
    }
}
