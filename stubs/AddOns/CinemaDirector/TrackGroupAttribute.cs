// Stand-in for CinemaDirector's TrackGroupAttribute and TimelineTrackGenre (add-on not on this machine).
using System;

namespace CinemaDirector
{
	public enum TimelineTrackGenre
	{
		GlobalTrack,
		MultiActorTrack,
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class TrackGroupAttribute : Attribute
	{
		public string Label { get; private set; }
		public TimelineTrackGenre[] TrackGenres { get; private set; }

		public TrackGroupAttribute(string _label, params TimelineTrackGenre[] _genres)
		{
			Label = _label;
			TrackGenres = _genres;
		}
	}
}
