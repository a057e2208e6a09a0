using UnityEngine;
using UnityEngine.Events;

namespace Saga
{
	/// <summary>
	/// The medals (tokens) the player holds, each with a button to its merchant and one to its
	/// detail.
	/// </summary>
	public class ShopMedalPopup : Popup
	{
		private const string PREFAB_NAME = "UI/Shop/ShopMedal";
		private const int COLUMN_COUNT = 3;

		public static ShopMedalPopup Show(float _width, float _height)
		{
			return Create(_width, _height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<ShopMedalPopup>();
			}) as ShopMedalPopup;
		}

		public void SetContents(Token _token, Shop _shop, UnityAction<int> _shopButtonAction, UnityAction<int> _detailButtonAction)
		{
			GameObject viewObject = Instantiate(Resources.Load<GameObject>(PREFAB_NAME));
			viewObject.transform.SetParent(contents.transform, false);
			viewObject.GetComponent<ShopMedalUIView>().Initialize(COLUMN_COUNT, _token, _shop, _shopButtonAction, _detailButtonAction);
		}
	}
}
