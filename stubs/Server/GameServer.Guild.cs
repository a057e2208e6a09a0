// Stand-in for the game's servers: the guild job's requests (the player's guild, search, recommended, create, detail, join, requests, leave, master, roles, the emblem reference book), from data/guild.json.
using System;
using System.Collections.Generic;
using GuildConst = Saga.GuildConst;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		/// <summary>
		/// A guild as GuildData reads it (json_guild): its settings, its members as GuildMember reads
		/// them (the player's record with the role and contribution the guild keeps), their count, its
		/// master's name and its roles with how many hold each.
		/// </summary>
		private Dictionary<string, object> GuildJson(Dictionary<string, object> _guild)
		{
			var json = new Dictionary<string, object>(_guild);
			json.Remove("enrolls");
			var members = new List<object>();
			json["master_name"] = "";
			foreach (object entry in Wire.List(Wire.Get(_guild, "members")))
			{
				Dictionary<string, object> member = GuildMemberJson(Wire.Map(entry), _guild);
				if (Wire.Int(Wire.Get(member, "role")) == (int)GuildConst.ROLE.MASTER)
				{
					json["master_name"] = Wire.Get(member, "name");
				}
				members.Add(member);
			}
			var roles = new List<object>();
			foreach (object entry in State.ListSection("guild_roles"))
			{
				Dictionary<string, object> role = Wire.Map(entry);
				role["num"] = (long)members.FindAll(_member => Wire.Long(Wire.Get(Wire.Map(_member), "role")) == Wire.Long(role["role"])).Count;
				roles.Add(role);
			}
			json["members"] = members;
			json["cnt_members"] = (long)members.Count;
			json["roles"] = roles;
			return json;
		}

		private Dictionary<string, object> GuildMemberJson(Dictionary<string, object> _entry, Dictionary<string, object> _guild)
		{
			Dictionary<string, object> member = State.GuildPlayer(Wire.Int(Wire.Get(_entry, "player_id")));
			foreach (KeyValuePair<string, object> pair in _entry)
			{
				member[pair.Key] = pair.Value;
			}
			member["guild_id"] = Wire.Get(_guild, "guild_id");
			member["guild_name"] = Wire.Get(_guild, "name");
			return member;
		}

		/// <summary>The guilds that pass the filter, as a json_guilds list.</summary>
		private string GuildsJson(Predicate<Dictionary<string, object>> _filter)
		{
			var guilds = new List<object>();
			foreach (object guild in State.Section("guilds").Values)
			{
				if (_filter(Wire.Map(guild)))
				{
					guilds.Add(GuildJson(Wire.Map(guild)));
				}
			}
			return Wire.ToJson(guilds);
		}

		/// <summary>
		/// The player's guild, with how many ask to join it and whether its master has been away long
		/// enough for the player to take the master's place; without one, not in a guild.
		/// </summary>
		[Packet(PacketConst.PK_GUILD_HOME)]
		private void GuildHome(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> guild = State.PlayerGuild();
			if (guild == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_GUILD_NOT_IN_GUILD;
				return;
			}
			bool master = Wire.List(guild["members"]).Exists(_member => Wire.Int(Wire.Get(Wire.Map(_member), "player_id")) == State.PlayerId && Wire.Int(Wire.Get(Wire.Map(_member), "role")) == (int)GuildConst.ROLE.MASTER);
			_reply["json_guild"] = Wire.ToJson(GuildJson(guild));
			_reply["cnt_enrolls"] = (long)Wire.List(Wire.Get(guild, "enrolls")).Count;
			_reply["need_change_master"] = !master && State.GuildMasterAway(guild) ? 1L : 0L;
		}

		/// <summary>The guilds whose name holds every word of the request's name (any case).</summary>
		[Packet(PacketConst.PK_GUILD_SEARCH)]
		private void GuildSearch(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			string[] words = Wire.Str(Wire.Get(_request, "name")).Split(new char[] { ' ', '\u3000' }, StringSplitOptions.RemoveEmptyEntries);
			_reply["json_guilds"] = GuildsJson(_guild => words.Length > 0 && Array.TrueForAll(words, _word => Wire.Str(Wire.Get(_guild, "name")).IndexOf(_word, StringComparison.OrdinalIgnoreCase) >= 0));
		}

		/// <summary>Recommended: the guilds the player could join now (not the player's, not full, not by invitation only).</summary>
		[Packet(PacketConst.PK_GUILD_RECOMMAND)]
		private void GuildRecommend(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			int own = Wire.Int(Wire.Get(State.Section("player"), "guild_id"));
			_reply["json_guilds"] = GuildsJson(_guild => Wire.Int(Wire.Get(_guild, "guild_id")) != own
				&& Wire.Int(Wire.Get(_guild, "cfg_join_rule")) != (int)GuildConst.JOIN_RULE.INVITE
				&& Wire.List(Wire.Get(_guild, "members")).Count < Wire.Int(Wire.Get(_guild, "max_members")));
		}

		[Packet(PacketConst.PK_GUILD_CREATE)]
		private void GuildCreate(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.CreateGuild(_request);
		}

		[Packet(PacketConst.PK_GUILD_DETAIL)]
		private void GuildDetail(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> guild = Wire.Map(Wire.Get(State.Section("guilds"), Wire.Str(Wire.Get(_request, "guild_id"))));
			if (guild == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_GUILD_INVALID_GUILD_ID;
				return;
			}
			_reply["json_guild"] = Wire.ToJson(GuildJson(guild));
		}

		[Packet(PacketConst.PK_GUILD_ENROLL)]
		private void GuildEnroll(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.EnrollGuild(Wire.Int(Wire.Get(_request, "guild_id")), Wire.Int(Wire.Get(_request, "invite_flag")) == 1);
		}

		/// <summary>The players asking to join the guild, as members (json_enrolls).</summary>
		[Packet(PacketConst.PK_GUILD_ENROLL_LIST)]
		private void GuildEnrollList(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> guild = Wire.Map(Wire.Get(State.Section("guilds"), Wire.Str(Wire.Get(_request, "guild_id"))));
			var enrolls = new List<object>();
			foreach (int id in Ids(Wire.Get(guild, "enrolls")))
			{
				enrolls.Add(GuildMemberJson(new Dictionary<string, object>() { { "player_id", (long)id } }, guild));
			}
			_reply["json_enrolls"] = Wire.ToJson(enrolls);
		}

		[Packet(PacketConst.PK_GUILD_LEFT)]
		private void GuildLeave(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.LeaveGuild(Wire.Int(Wire.Get(_request, "target_player_id")));
		}

		[Packet(PacketConst.PK_GUILD_CHANGE_MASTER)]
		private void GuildChangeMaster(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.ChangeGuildMaster(Wire.Int(Wire.Get(_request, "target_player_id")));
		}

		[Packet(PacketConst.PK_GUILD_GIVE_ROLE)]
		private void GuildGiveRole(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.GiveGuildRole(Wire.Int(Wire.Get(_request, "target_player_id")), Wire.Int(Wire.Get(_request, "role")));
		}

		/// <summary>The equipment and skill ids the player may take as a guild emblem.</summary>
		[Packet(PacketConst.PK_GUILD_GET_REF_BOOK)]
		private void GuildRefBook(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> book = State.Section("guild_ref_book");
			_reply["emblem_equipments"] = Wire.List(Wire.Get(book, "emblem_equipments"));
			_reply["emblem_skills"] = Wire.List(Wire.Get(book, "emblem_skills"));
		}

		[Packet(PacketConst.PK_GUILD_CANCEL_ENROLL)]
		private void GuildCancelEnroll(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["state_code"] = (long)State.CancelGuildEnroll(Wire.Int(Wire.Get(_request, "guild_id")), Wire.Int(Wire.Get(_request, "target_player_id")));
		}

		/// <summary>The guilds the player has asked to join.</summary>
		[Packet(PacketConst.PK_GUILD_ENROLL_GUILDS)]
		private void GuildEnrollGuilds(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			List<int> ids = State.EnrolledGuildIds();
			_reply["json_guilds"] = GuildsJson(_guild => ids.Contains(Wire.Int(Wire.Get(_guild, "guild_id"))));
		}
	}
}
