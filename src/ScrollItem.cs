/*
 * Abstract base for any component that a scroll content panel can hold.
 */
using UnityEngine;

namespace Saga
{
	public abstract class ScrollItem : MonoBehaviour
	{
	}
}
