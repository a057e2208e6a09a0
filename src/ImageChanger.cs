/*
 * Sets this object's Image sprite, and optionally its color, from a serialized array of
 * sprite-color pairs selected by index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
    [RequireComponent(typeof(Image))]
    public class ImageChanger : MonoBehaviour {

        [System.Serializable]
        class DataHolder {
            [SerializeField]
            public Sprite sourceImage;

            [SerializeField]
            public Color color = Color.white;
        }

        [SerializeField]
        int currentIndex = 0;

        [SerializeField]
        private DataHolder[] elements = new DataHolder[0];

        private Image image = null;

        /// <summary>
        /// Applies the serialized starting index when the object loads.
        /// </summary>
        void Awake() {
            Change(currentIndex);
        }

        public void Change(int _index, bool _changeColor = true) {
            // The index is stored even when it is out of range, in which case the image is left
            // unchanged.
            currentIndex = _index;
            SetImageParam(_index, _changeColor);
        }

        private void SetImageParam(int _index, bool _changeColor) {
            if (elements.Length <= _index) {
                return;
            }

            // Looked up on first use and cached for later calls.
            if (image == null) {
                image = gameObject.GetComponent<Image>();
            }

            DataHolder data = elements[_index];

            image.sprite = data.sourceImage;

            if (_changeColor) {
                image.color = data.color;
            }
        }
    }
}
