/*
 * Instantiates a scroll view prefab under a given parent and exposes its content panel, reached
 * through the ScrollRect's content object. Show and Hide toggle the whole object active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Saga
{
	public class ScrollViewPanel : MonoBehaviour
	{
		public static ScrollViewPanel Create (Transform _root)
		{
			GameObject prefabObj = Resources.Load ("UI/Common/ScrollViewPanel") as GameObject;
			GameObject item = GameObject.Instantiate (prefabObj) as GameObject;
			item.transform.SetParent (_root, false);

			return item.GetComponent<ScrollViewPanel> ();
		}

		public ScrollContentPanel GetContent ()
		{
			// Returns null if the content object has no ScrollContentPanel.
			return gameObject.GetComponent<ScrollRect> ().content.GetComponent<ScrollContentPanel> ();
		}

		public void Show ()
		{
			gameObject.SetActive (true);
		}

		public void Hide ()
		{
			gameObject.SetActive (false);
		}

		#region MonoBehaviour methods

		private void Start ()
		{

		}

		private void Update ()
		{

		}

		#endregion
	}
}
