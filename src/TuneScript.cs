/*
 * Declares an empty MonoBehaviour component with no fields or callbacks.
 */
using UnityEngine;

namespace Saga
{
	public class TuneScript : MonoBehaviour {
	}
}
