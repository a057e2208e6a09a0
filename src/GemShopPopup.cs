/*
 * Declares a Popup subtype that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class GemShopPopup : Popup {

	}
}
