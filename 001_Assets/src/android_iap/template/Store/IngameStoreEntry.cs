/*
 * Represents one row of the store list: Init fills the icon, name, timer and owned badge, with the
 * timer hidden once the item is owned. A static selected reference shared by all rows lets Select
 * move the highlight sprite from the previous row to this one, and OnClick also reports the choice
 * to IngameStoreUI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Store {
    public class IngameStoreEntry : MonoBehaviour {
        [HideInInspector]
        public string id;
        public Image picture;
        public Text description;
        public GameObject timer;
        public GameObject bought;
        public Button button;
        public Sprite spriteNormal;
        public Sprite spriteHighlight;
        private static IngameStoreEntry selected;

        void Start() {
        }

        void Update() {
        }

        public void Init(string _id, Sprite _icon, string _name, bool _bought, bool _timer) {
            id = _id;
            picture.sprite = _icon;
            description.text = _name;
            timer.SetActive(_timer && !_bought);
            bought.SetActive(_bought);
        }

        public void OnClick() {
            Select();
            IngameStoreUI.SetSelection(id, false);
        }

        public void Select() {
            if (selected != null) {
                selected.button.image.sprite = spriteNormal;
            }

            selected = this;
            button.image.sprite = spriteHighlight;
        }
    }
}
