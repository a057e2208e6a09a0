using UnityEngine;

namespace Saga
{
	public class QuestMapIconUIView : MonoBehaviour
	{
	}
}
