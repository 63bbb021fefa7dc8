/*
 * Keeps a store buy button's label and clickability in step with store state every frame: while a
 * purchase is pending it shows the busy text, when offline it disables real-money buttons, and a
 * coin button is clickable only when the balance covers its cost. SetData fills in the id, price
 * text and coin cost, and hides a coin button whose cost is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Store {
    public class IngameStoreButton : MonoBehaviour {
        public Text text;
        public Button button;
        public bool coinButton;
        [HideInInspector]
        public string id;
        private string price;
        private int coins;



        private void Awake() {
        }

        private void OnDestroy() {
        }

        private void Update() {
            if (IngameStore.busy) {
                button.interactable = false;
                text.text = IngameStoreUI.GetBusyString();
            } else if (!OnlineTester.online && !coinButton) {
                button.interactable = false;
                text.text = IngameStoreUI.GetOfflineString();
            } else {
                if (coinButton) {
                    button.interactable = IngameStore.coins >= coins;
                    text.text = price;
                } else {
                    button.interactable = true;
                    text.text = price;
                }
            }
        }

        public void SetData(string _id, string _price, int _coins) {
            id = _id;
            coins = _coins;
            if (coinButton) {
                price = _coins.ToString();
            } else {
                price = _price;
            }
            text.text = price;
            gameObject.SetActive(!coinButton || coins > 0);
        }
    }
}
