/*
 * Holds references to the parts of a purchase view: item name, price, consideration amount, held
 * count, detail text, icon parents, and the buy button with its on and off backgrounds. They are
 * exposed as public serialized fields for other code to fill, and the class has no behavior of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class UIShopItemContents : MonoBehaviour
    {
        [SerializeField]
        public Text itemName;

        [SerializeField]
        public StyledText price;

        [SerializeField]
        public Text considerationAmount;

        [SerializeField]
        public Text held;

        [SerializeField]
        public Text detail;
        
        [SerializeField]
        public GameObject invDetail;

        [SerializeField]
        public Transform iconTokenParent;

        [SerializeField]
        public Transform considerationIconTokenParent;

        [SerializeField]
        public Transform IconCenter;

        [SerializeField]
        public Button buttonBuy;

        [SerializeField]
        public GameObject buttonBuyBgOn;

        [SerializeField]
        public GameObject buttonBuyBgOff;
    }
}
