/*
 * Shows the local player's information in an 850 by 645 popup whose content prefab comes from an
 * asset bundle. Show only creates the popup; SetContents must then be called to load the bundle
 * and build the view. Hide disposes that view before closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using MiniJSON;

namespace Saga
{
	public class PlayerInformationPopup : Popup
	{
		PlayerInformationUIView uiPopupPlayerInformation;
		
		public static PlayerInformationPopup Show()
		{
			PlayerInformationPopup popup = Popup.Create( 850, 645, (GameObject _gameObject) =>
			{
				return _gameObject.AddComponent<PlayerInformationPopup>();
			}) as PlayerInformationPopup;
			
			return popup;
		}
		
		public void SetContents( Dictionary<string,object> _data, Transform _transform  )
		{
            string bundlePath = "Additional/UI/Popup/PlayerInformation";

            Singleton<ResourceManager>.Instance.GetAssetBundle(bundlePath, AssetType.COMMON, true, (bundle) =>
            {
                // Unity's overloaded null check fails once the popup is destroyed, so a bundle
                // arriving after it closed builds nothing.
                if (this != null)
                {
                    GameObject obj = Instantiate(bundle) as GameObject;
                    obj.transform.SetParent(contents.transform, false);

                    uiPopupPlayerInformation = obj.GetComponent<PlayerInformationUIView>();
                    uiPopupPlayerInformation.SetUIRoot(_transform);
                    uiPopupPlayerInformation.Show(GameManager.GetPlayer(), _data);
                }
            }, false);
		}

		public override void Hide()
		{
			// Still null when Hide runs before the bundle callback.
			if( uiPopupPlayerInformation != null )
			{
				uiPopupPlayerInformation.Dispose();
			}

			base.Hide();
		}
    }
}
