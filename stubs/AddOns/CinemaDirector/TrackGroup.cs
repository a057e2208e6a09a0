// Stand-in for CinemaDirector's TrackGroup (add-on not on this machine).
using UnityEngine;

namespace CinemaDirector
{
	public abstract class TrackGroup : MonoBehaviour
	{
	}
}
