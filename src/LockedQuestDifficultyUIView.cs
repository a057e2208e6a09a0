using UnityEngine;

namespace Saga
{
	public class LockedQuestDifficultyUIView : MonoBehaviour
	{
	}
}
