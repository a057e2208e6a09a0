using SimpleJSON;

namespace Saga
{
	/// <summary>
	/// One rival offered by the arena: the player's information and the ranking they hold.
	/// </summary>
	public class ArenaRival
	{
		public OtherPlayer info;

		/// <summary>
		/// The icon the view made for this rival; destroyed when the rivals are replaced.
		/// </summary>
		public AvatarIcon icon;

		public ArenaRival(JSONNode _rivalNode)
		{
			info = new OtherPlayer(_rivalNode);
			Ranking = _rivalNode["ranking"].AsInt;
		}

		public int Ranking { get; private set; }
	}
}
