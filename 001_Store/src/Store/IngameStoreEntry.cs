/*
 * One tile in the store list. Init fills its icon, its name, and its bought and timer markers from
 * the item data. Clicking the tile highlights it and asks IngameStoreUI to show that item in the
 * selection panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Store
{
    public class IngameStoreEntry : MonoBehaviour
    {

        [HideInInspector]
        public string id;
        public Image picture;
        public Text description;
        public GameObject timer;
        public GameObject bought;
        public Button button;
        public int category;

        public Sprite[] spriteNormal;
        public Sprite[] spriteHighlight;

        /// <summary>
        /// Shared by all entries, so selecting one tile restores the normal sprite of the
        /// previously selected tile.
        /// </summary>
        static IngameStoreEntry selected;

        void Start()
        {

        }

        void Update()
        {
            

        }

        public void Init(string _id, Sprite _icon, string _name, bool _bought, bool _timer, int _category)
        {
            id = _id;
            picture.sprite = _icon;
            description.text = _name;
            // The timer marker only appears for items that are not yet bought.
            timer.SetActive(_timer && !_bought);
            bought.SetActive(_bought);
            category = _category;
            // category indexes both sprite arrays, so each array needs an element for every
            // category in use.
            button.image.sprite = spriteNormal[category];

        }

        public void OnClick()
        {
            Select();
            IngameStoreUI.SetSelection(id, false);
        }

        public void Select()
        {
            if(selected != null)
            {
                selected.button.image.sprite = spriteNormal[selected.category];
            }
            selected = this;
            button.image.sprite = spriteHighlight[category];
        }
    }
}
