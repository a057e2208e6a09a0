using UnityEngine;

namespace Saga
{
	/// <summary>
	/// One medal's name, icon, description and the scenes where it is earned.
	/// </summary>
	public class ShopMedalDetailPopup : Popup
	{
		private const string PREFAB_NAME = "UI/Shop/ShopMedalDetail";

		public static ShopMedalDetailPopup Show(float _width, float _height)
		{
			return Create(_width, _height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<ShopMedalDetailPopup>();
			}) as ShopMedalDetailPopup;
		}

		public void SetContents(int _tokenId)
		{
			GameObject viewObject = Instantiate(Resources.Load<GameObject>(PREFAB_NAME));
			viewObject.transform.SetParent(contents.transform, false);
			viewObject.GetComponent<ShopMedalDetailUIView>().Initialize(_tokenId);
		}
	}
}
