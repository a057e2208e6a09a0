// Stand-in for the game's servers: the friends job's requests (follow count, follow, follower and recommended lists, search, follow) and the rental's (slots, set, unset, reward, reward notice).
using System;
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>The player's own follow lists (player.json's "follow"): "follow", "follower" or "block".</summary>
		private List<int> FriendIds(string _list)
		{
			return Ids(Wire.Get(State.Section("follow"), _list));
		}

		/// <summary>
		/// The players of these ids that the server knows, as FriendsHolder reads them: each with the
		/// player's state to them and "sort", the order they come in.
		/// </summary>
		private List<object> FriendPlayers(IEnumerable<int> _ids)
		{
			List<int> follow = FriendIds("follow");
			List<int> follower = FriendIds("follower");
			List<int> block = FriendIds("block");
			Dictionary<string, object> others = State.Section("other_players");
			var players = new List<object>();
			foreach (int id in _ids)
			{
				Dictionary<string, object> player = Wire.Map(Wire.Get(others, id.ToString()));
				if (player == null)
				{
					continue;
				}
				player["sort"] = (long)players.Count;
				player["state"] = new Dictionary<string, object>()
				{
					{ "follow", follow.Contains(id) ? 1L : 0L },
					{ "follower", follower.Contains(id) ? 1L : 0L },
					{ "block", block.Contains(id) ? 1L : 0L },
				};
				players.Add(player);
			}
			return players;
		}

		/// <summary>The counts follow the lists; the limit is the player's.</summary>
		[Packet(PacketConst.PK_FRIEND_GET_FOLLOW_COUNT)]
		private void FriendFollowCount(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["count"] = (long)FriendIds("follow").Count;
			_reply["limit"] = Wire.Long(Wire.Get(State.Section("follow"), "limit"));
			_reply["follower_count"] = (long)FriendIds("follower").Count;
			_reply["block_count"] = (long)FriendIds("block").Count;
		}

		[Packet(PacketConst.PK_FRIEND_FOLLOW_LIST)]
		private void FriendFollowList(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			FriendFollowCount(_request, _reply);
			_reply["players"] = FriendPlayers(FriendIds("follow"));
		}

		[Packet(PacketConst.PK_FRIEND_FOLLOWER_LIST)]
		private void FriendFollowerList(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			List<int> ids = FriendIds("follower");
			_reply["count"] = (long)ids.Count;
			_reply["players"] = FriendPlayers(ids);
		}

		/// <summary>Recommended: the players the server knows that the player neither follows nor blocks.</summary>
		[Packet(PacketConst.PK_FRIEND_SEARCH_LIST)]
		private void FriendRecommended(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			List<int> ids = Ids(new List<object>(State.Section("other_players").Keys));
			ids.RemoveAll(_id => FriendIds("follow").Contains(_id) || FriendIds("block").Contains(_id));
			_reply["players"] = FriendPlayers(ids);
		}

		/// <summary>A search by player id finds that player; by name, the players whose name holds the word.</summary>
		[Packet(PacketConst.PK_FRIEND_SEARCH)]
		private void FriendSearch(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int playerId = Wire.Int(Wire.Get(_request, "player_id"));
			string name = Wire.Str(Wire.Get(_request, "name"));
			var ids = new List<int>();
			foreach (KeyValuePair<string, object> other in State.Section("other_players"))
			{
				string otherName = Wire.Str(Wire.Get(Wire.Map(other.Value), "name"));
				if (playerId != 0 ? Wire.Int(other.Key) == playerId : name.Length > 0 && otherName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					ids.Add(Wire.Int(other.Key));
				}
			}
			_reply["players"] = FriendPlayers(ids);
		}

		[Packet(PacketConst.PK_FRIEND_FOLLOW)]
		private void FriendFollow(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int target = Wire.Int(Wire.Get(_request, "target_player_id"));
			_reply["state_code"] = (long)State.ToggleFollow(target);
			_reply["player_id"] = (long)target;
		}

		[Packet(PacketConst.PK_RENTAL_SETTING_CHARACTERS)]
		private void RentalSlots(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> rental = State.Section("rental");
			_reply["registration_max"] = Wire.Long(Wire.Get(rental, "registration_max"));
			_reply["border_level"] = Wire.Long(Wire.Get(rental, "border_level"));
			_reply["rentals"] = Wire.ToJson(Wire.List(Wire.Get(rental, "rentals")));
		}

		[Packet(PacketConst.PK_RENTAL_SET)]
		private void RentalSet(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.SetRental(Wire.Int(Wire.Get(_request, "sort")), Wire.Int(Wire.Get(_request, "character_id")));
		}

		[Packet(PacketConst.PK_RENTAL_UNSET)]
		private void RentalUnset(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.SetRental(Wire.Int(Wire.Get(_request, "sort")), 0);
		}

		/// <summary>The slot's medals as a result (type, id, amount), and the part from rentals in "rental".</summary>
		[Packet(PacketConst.PK_RENTAL_GET_REWARD)]
		private void RentalReward(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> taken = State.TakeRentalReward(Wire.Int(Wire.Get(_request, "sort")));
			if (taken == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_RENTAL_NO_REWARD;
				return;
			}
			Dictionary<string, object> rental = State.Section("rental");
			_reply["rental"] = Wire.ToJson(taken);
			_reply["results"] = Wire.ToJson(new List<object>()
			{
				new Dictionary<string, object>() { { "type", Wire.Get(rental, "token_type") }, { "id", Wire.Get(rental, "token_id") }, { "amount", Wire.Get(taken, "amount") } },
			});
		}

		/// <summary>A notice while any slot has medals to receive.</summary>
		[Packet(PacketConst.PK_RENTAL_GET_REWARD_NOTICE)]
		private void RentalRewardNotice(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			long notice = 0;
			foreach (object slot in Wire.List(Wire.Get(State.Section("rental"), "rentals")))
			{
				notice = Wire.Long(Wire.Get(Wire.Map(slot), "amount")) > 0 ? 1 : notice;
			}
			_reply["is_notice"] = notice;
		}
	}
}
