using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
/// <summary>
/// Thin view that exposes the two label texts as string properties.
/// </summary>
public class ItemPopup : MonoBehaviour {
    [SerializeField] private Text nameText;
    [SerializeField] private Text amountText;

    public string itemName
    {
        get { return nameText.text; }
        set { nameText.text = value; }
    }

    public string amount
    {
        get { return amountText.text; }
        set { amountText.text = value; }
    }

    // Use this for initialization
    void Start () {
      }
	
	// Update is called once per frame
	void Update () {
	}
}
}
