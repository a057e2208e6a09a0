/*
 * Attaches an effect object under a cell's root and resets its local transform so it sits centred,
 * unrotated and at unit scale. It then activates the object and schedules its destruction after
 * displayTime seconds.
 */
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// マスに出す攻撃の演出。displayTime 秒出したら消える。
	/// </summary>
	public class GuildBattleMapCellEffectView : MonoBehaviour
	{
		/// <summary>演出を出しておく秒数</summary>
		public float displayTime = 1.0f;

		/// <summary>_root の下に置いて再生を始める</summary>
		public void Initialize(Transform _root)
		{
			transform.SetParent(_root, false);
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			transform.localRotation = Quaternion.identity;
			gameObject.SetActive(true);
			Destroy(gameObject, displayTime);
		}
	}
}
