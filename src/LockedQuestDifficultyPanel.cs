using UnityEngine;

namespace Saga
{
	public class LockedQuestDifficultyPanel : MonoBehaviour
	{
	}
}
