using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// サブミッション３つクリアの演出 with its reward item: shown over the popups for DISPLAY_TIME
	/// seconds, then hidden, and the result goes on.
	/// </summary>
	public class MissionClearEffect : MonoBehaviour
	{
		const float DISPLAY_TIME = 3.0f;

		public void Initialize(BattleModel.ResultItem _item, Dictionary<string, Sprite> _atlas, Transform _parent, Action _onEnd)
		{
			transform.SetParent(_parent, false);
			gameObject.SetActive(true);
			StartCoroutine(Close(_onEnd));
		}

		IEnumerator Close(Action _onEnd)
		{
			yield return new WaitForSeconds(DISPLAY_TIME);
			gameObject.SetActive(false);
			if (_onEnd != null) {
				_onEnd();
			}
		}
	}
}
