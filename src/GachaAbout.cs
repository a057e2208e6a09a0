/*
 * A panel that starts hidden at Awake and is shown or hidden by switching its GameObject's active
 * state.
 */
using UnityEngine;

namespace Saga {
	public class GachaAbout : MonoBehaviour {
		#region 初期化系

		private void Awake()
		{
			Hide();
		}

		#endregion


		#region Unity Delegate

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		#endregion


	}

}
