using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
	/// <summary>
	/// TrackGroup used to control the management of several actors.
	/// This is essentially a collection for actors, assuming that they
	/// are all roughly the same and can be instantiated from a collective 
	/// prototype without hassle.
	/// </summary>
	[TrackGroup( "MultiActor Track Group", TimelineTrackGenre.MultiActorTrack )]
	public class MultiActorTrackGroup : TrackGroup
	{
		/// <summary>
		/// Several actors share one track group; the setter replaces the serialized list reference
		/// rather than copying its entries.
		/// </summary>
		[SerializeField]
		private List<Transform> actors = new	List<Transform>();

		public List<Transform> Actors
		{
			get
			{
				return actors;
			}
			set
			{
				actors = value;
			}
		}
	}
}
