/*
 * List entry that shows one host address. Create instantiates the prefab from Resources, writes
 * the address into its label and stores a click callback. Pressing tints the label blue and
 * releasing turns it black. A click passes the label's current text to the callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace Saga
{
	public class ScrollItemServer : ScrollItem, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		public Text hostName;
		private event Action<string> clickDelegate = (string hostName) => {
		};

		public static ScrollItemServer Create (string _serverAddr)
		{
			return Create (_serverAddr, null);
		}

		public static ScrollItemServer Create (string _serverAddr, Action<string> _handler)
		{
			GameObject prefabObj = Resources.Load ("UI/Common/ScrollItemServer") as GameObject;

			GameObject item = GameObject.Instantiate (prefabObj) as GameObject;
			ScrollItemServer itemScript = item.GetComponent<ScrollItemServer> ();

			itemScript.hostName.text = _serverAddr;

			// A null handler is swapped for an empty one, so OnPointerClick can invoke the
			// callback without a null check.
			if (_handler == null) {
				itemScript.clickDelegate = delegate(string hostName) {
				};
			} else {
				itemScript.clickDelegate = _handler;
			}

			return itemScript;
		}

		public void OnPointerDown (PointerEventData _event)
		{
			hostName.color = Color.blue;
		}

		public void OnPointerUp (PointerEventData _event)
		{
			hostName.color = Color.black;
		}

		public void OnPointerClick (PointerEventData _event)
		{
			clickDelegate (hostName.text);
		}
	}
}
