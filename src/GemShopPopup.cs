using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Saga {
	/// <summary>
	/// Has no members of its own and only inherits from Popup.
	/// </summary>
	public class GemShopPopup : Popup {

	}
}
