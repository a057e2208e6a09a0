/*
 * Displays one orb parameter row as a localized label plus a value text that the caller fills with
 * a string it has already formatted.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	//-----------------------------------------------------------------------------
	public class InventoryOrbParamUIView : MonoBehaviour
	//-----------------------------------------------------------------------------
	{
		[SerializeField]
		private Text textName;
		[SerializeField]
		private Text textNumber;

		//-----------------------------------------
		public void Initialize( string _key )
		{
			// _key is a localization key, not the text that gets displayed.
			textName.text = Saga.I18n.Instance.t(_key);
		}
		
		//-----------------------------------------
		public void UpdateNum( string _num )
		{
			textNumber.text = _num;
		}
	}
}
