using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	/// Global Track Group designed to control the
	/// master tracks of a Cutscene.  This will
	/// appear at the top of the timeline.
	/// </summary>
	[TrackGroup( "Director Group", TimelineTrackGenre.GlobalTrack )]
	public sealed class DirectorGroup : TrackGroup
	{

	}
}
