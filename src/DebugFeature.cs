/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class DebugFeature : MonoBehaviour {
	}
}
