/*
 * A MonoBehaviour whose Start and Update methods are both empty.
 */
using UnityEngine;

namespace Saga
{
	public class DebugStart : MonoBehaviour
	{

		void Start ()
		{
        }

		void Update ()
		{
		}
	}
}
