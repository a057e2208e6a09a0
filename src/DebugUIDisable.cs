/*
 * Deactivates its GameObject on Awake in any non-debug build.
 */
using UnityEngine;

namespace Saga {
	public class DebugUIDisable : MonoBehaviour {
		private void Awake () {
			if (!Debug.isDebugBuild) {
				this.gameObject.SetActive (false);
			}
		}
	}
}
