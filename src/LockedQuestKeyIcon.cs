using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// A key slot: the key's item icon goes under emitter, its count into amount.
	/// </summary>
	public class LockedQuestKeyIcon : MonoBehaviour
	{
		public Transform emitter;

		public Text amount;
	}
}
