using UnityEngine;

namespace Saga
{
	public class LockedQuestKeyIcon : MonoBehaviour
	{
	}
}
