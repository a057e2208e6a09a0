/*
 * Caches a list of players for each chat partner tab. GetList returns a fresh empty list that is
 * not stored when a tab has none, so adding to that list leaves the cache unchanged. SetList sorts
 * the given list in place and stores that same list for the tab, replacing any earlier one.
 */
using System;
using System.Collections.Generic;

namespace Saga
{
	public class ChatPartnerDictionary
	{
		public enum TabCategory { FRIEND, GUILD, HISTORY, };

		private Dictionary<TabCategory, List<OtherPlayer>> tabList = new Dictionary<TabCategory, List<OtherPlayer>>();


		public bool IsExistList( TabCategory _tab )
		{
			return this.tabList.ContainsKey( _tab );
		}

		public List<OtherPlayer> GetList( TabCategory _tab )
		{
			List<OtherPlayer> playerList = null;
			if ( !this.tabList.TryGetValue( _tab, out playerList ) ) {
				playerList = new List<OtherPlayer>();
			}

			return playerList;
		}

		public void SetList( TabCategory _tab, List<OtherPlayer> _players )
		{
			_players.Sort(
				( OtherPlayer a, OtherPlayer b ) => {
					// Sorts in ascending order of lastLoginTime.
					return a.lastLoginTime - b.lastLoginTime;
				}
			);

			if ( this.IsExistList( _tab ) ) {
				this.tabList[_tab] = _players;
			}
			else {
				this.tabList.Add( _tab, _players );
			}
		}
	}
}
