using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga
{
	/// <summary>
	/// The body of the equipment detail popup: icon, name, level, description and display
	/// parameters, with the enhance, evolution and favorite buttons whose actions the popup sets.
	/// </summary>
	public class EquipmentDetailUIView : MonoBehaviour
	{
		[SerializeField] private Transform trnIcon;
		[SerializeField] private Text textName;
		[SerializeField] private Text textLevel;
		[SerializeField] private Text textDetail;
		/// <summary>
		/// One name and value pair per display parameter, in displayParameterKeys order.
		/// </summary>
		[SerializeField] private Text[] textParamNames;
		[SerializeField] private Text[] textParamValues;
		[SerializeField] private Button buttonEnhance;
		[SerializeField] private Button buttonEvolution;
		[SerializeField] private Button buttonFavorite;
		[SerializeField] private GameObject goFavoriteOn;
		[SerializeField] private GameObject goFavoriteOff;

		/// <summary>
		/// Another player's equipment, or one shown with _hideActions, can be neither enhanced nor
		/// evolved; the favorite button shows only for the player's own equipment with
		/// _viewFavorite.
		/// </summary>
		public void Initilize(Equipment _data, bool _isOtherPlayer, bool _hideActions, bool _viewFavorite)
		{
			textName.text = _data.itemName;
			textLevel.text = _data.level + "/" + _data.maxLevel;
			textDetail.text = _data.itemDetail;

			for (int i = 0; i < textParamNames.Length; i++)
			{
				bool exist = i < _data.displayParameterKeys.Count;
				textParamNames[i].gameObject.SetActive(exist);
				textParamValues[i].gameObject.SetActive(exist);
				if (exist)
				{
					textParamNames[i].text = I18n.Instance.t(_data.displayParameterKeys[i]);
					textParamValues[i].text = _data.GetDisplayParameter(i).ToString();
				}
			}

			bool canAct = !_isOtherPlayer && !_hideActions;
			buttonEnhance.gameObject.SetActive(canAct);
			buttonEvolution.gameObject.SetActive(canAct);
			buttonFavorite.gameObject.SetActive(!_isOtherPlayer && _viewFavorite);

			SetFavoriteStatus(_data.favorite);
		}

		/// <summary>
		/// Puts _icon in the icon slot in place of any earlier one.
		/// </summary>
		public void SetIcon(GameObject _icon)
		{
			foreach (Transform child in trnIcon)
			{
				Destroy(child.gameObject);
			}
			_icon.transform.SetParent(trnIcon, false);
		}

		public void SetEnhanceAction(UnityAction _action)
		{
			buttonEnhance.onClick.RemoveAllListeners();
			buttonEnhance.onClick.AddListener(_action);
		}

		public void SetEvolutionAction(UnityAction _action)
		{
			buttonEvolution.onClick.RemoveAllListeners();
			buttonEvolution.onClick.AddListener(_action);
		}

		public void SetFavoriteAction(UnityAction _action)
		{
			buttonFavorite.onClick.RemoveAllListeners();
			buttonFavorite.onClick.AddListener(_action);
		}

		public void SetFavoriteStatus(bool _bool)
		{
			goFavoriteOn.SetActive(_bool);
			goFavoriteOff.SetActive(!_bool);
		}
	}
}
