/*
 * Registers a static method that runs before the first scene loads; its body is empty.
 */
using UnityEngine;

namespace Saga
{
	public class MATStarter : MonoBehaviour
	{
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		static void Initialize()
		{
		}
	}
}
