// Stand-in for the game's servers: the guild job's state: the server's guilds (data/guild.json's "guilds", by id: settings, "members" [{player_id, role...}], "enrolls" [player ids asking to join]) and the player's membership (the player section's guild_id, 0: none).
using System.Collections.Generic;
using GuildConst = Saga.GuildConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class PlayerState
	{
		/// <summary>The guild the player belongs to, a copy, or null.</summary>
		public Dictionary<string, object> PlayerGuild()
		{
			lock (gate)
			{
				return Wire.Copy(LiveGuild(PlayerGuildId())) as Dictionary<string, object>;
			}
		}

		/// <summary>
		/// A player as a guild shows them: the player's own record, or another player's as
		/// data/friend.json ("other_players") or data/guild.json ("guild_players") holds it.
		/// </summary>
		public Dictionary<string, object> GuildPlayer(int _playerId)
		{
			lock (gate)
			{
				if (_playerId == PlayerId)
				{
					Dictionary<string, object> player = Live("player");
					var own = new Dictionary<string, object>() { { "player_id", (long)_playerId }, { "last_login_at", 0L } };
					foreach (string key in new string[] { "name", "level", "icon_id", "icon_frame_id", "comment" })
					{
						own[key] = Wire.Get(player, key);
					}
					return own;
				}
				object other = Wire.Get(Live("other_players"), _playerId.ToString()) ?? Wire.Get(Live("guild_players"), _playerId.ToString());
				return (Wire.Copy(other) as Dictionary<string, object>) ?? new Dictionary<string, object>() { { "player_id", (long)_playerId } };
			}
		}

		/// <summary>True when the guild's master has not played for CHANGE_MASTER_DAY days, so a member may take the master's place.</summary>
		public bool GuildMasterAway(Dictionary<string, object> _guild)
		{
			Dictionary<string, object> master = GuildMemberWithRole(_guild, GuildConst.ROLE.MASTER);
			return master != null && Wire.Long(Wire.Get(GuildPlayer(Wire.Int(Wire.Get(master, "player_id"))), "last_login_at")) >= GuildConst.CHANGE_MASTER_DAY * 86400L;
		}

		/// <summary>
		/// Makes a guild of the request's name, introduction, emblem and settings, with the player as
		/// its master. Refused when the player has a guild, the name is empty or too long, the
		/// introduction too long, or the emblem is not in the player's reference book.
		/// </summary>
		public int CreateGuild(Dictionary<string, object> _request)
		{
			string name = Wire.Str(Wire.Get(_request, "name"));
			string intro = Wire.Str(Wire.Get(_request, "intro"));
			lock (gate)
			{
				Dictionary<string, object> book = Live("guild_ref_book");
				if (PlayerGuildId() != 0)
				{
					return StateConst.STATE_GUILD_ALREADY_HAS_GUILD;
				}
				if (name.Trim().Length == 0)
				{
					return StateConst.STATE_GUILD_NAME_EMPTY;
				}
				if (name.Length > GuildConst.GUILD_NAME_MAX)
				{
					return StateConst.STATE_GUILD_NAME_INVALID_LENGTH;
				}
				if (intro.Length > GuildConst.INTRODUCTION_MAX)
				{
					return StateConst.STATE_GUILD_INTRO_INVALID_LENGTH;
				}
				if (!InRefBook(book, "emblem_equipments", Wire.Get(_request, "emblem_equipment_id")) || !InRefBook(book, "emblem_skills", Wire.Get(_request, "emblem_skill_id")))
				{
					return StateConst.STATE_GUILD_NOT_FOUND_EMBLEM;
				}
				Dictionary<string, object> guilds = Live("guilds");
				int guildId = 0;
				foreach (string id in guilds.Keys)
				{
					guildId = System.Math.Max(guildId, Wire.Int(id));
				}
				guildId++;
				var guild = (Dictionary<string, object>)Wire.Copy(Live("guild_new"));
				foreach (string key in new string[] { "name", "intro", "emblem_equipment_id", "emblem_skill_id", "cfg_activity", "cfg_play_peak", "cfg_chat", "cfg_join_rule", "cfg_terrain", "cfg_locale_id" })
				{
					guild[key] = key == "name" || key == "intro" ? Wire.Str(Wire.Get(_request, key)) : (object)Wire.Long(Wire.Get(_request, key));
				}
				guild["guild_id"] = (long)guildId;
				guild["chat_room_name"] = "guild" + guildId;
				guild["members"] = new List<object>() { NewGuildMember(PlayerId, GuildConst.ROLE.MASTER) };
				guilds[guildId.ToString()] = guild;
				JoinGuild(guildId);
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// The player asks to join a guild: one that takes anyone (or that invited the player) takes
		/// the player at once, one that approves keeps the request. Refused when the player has a
		/// guild, the guild is full, takes only whom it invites, was asked already, or the player has
		/// asked as many guilds as they may.
		/// </summary>
		public int EnrollGuild(int _guildId, bool _invited)
		{
			lock (gate)
			{
				Dictionary<string, object> guild = LiveGuild(_guildId);
				if (guild == null)
				{
					return StateConst.STATE_GUILD_INVALID_GUILD_ID;
				}
				List<object> enrolls = Wire.List(Wire.Get(guild, "enrolls"));
				var rule = (GuildConst.JOIN_RULE)Wire.Int(Wire.Get(guild, "cfg_join_rule"));
				if (PlayerGuildId() != 0)
				{
					return StateConst.STATE_GUILD_ALREADY_HAS_GUILD;
				}
				if (Wire.List(Wire.Get(guild, "members")).Count >= Wire.Int(Wire.Get(guild, "max_members")))
				{
					return StateConst.STATE_GUILD_MAX_MEMBERS;
				}
				if (rule == GuildConst.JOIN_RULE.INVITE && !_invited)
				{
					return StateConst.STATE_GUILD_INVITE_ONLY;
				}
				if (enrolls.Exists(_id => Wire.Int(_id) == PlayerId))
				{
					return StateConst.STATE_GUILD_ALREADY_ENROLLED;
				}
				if (rule == GuildConst.JOIN_RULE.APPROVE)
				{
					if (EnrolledGuildIds().Count >= Wire.Int(Wire.Get(Live("guild_rules"), "join_request_max")))
					{
						return StateConst.STATE_GUILD_MAX_ENROLL;
					}
					enrolls.Add((long)PlayerId);
					guild["enrolls"] = enrolls;
					return StateConst.STATE_OK;
				}
				List<object> members = Wire.List(Wire.Get(guild, "members"));
				members.Add(NewGuildMember(PlayerId, GuildConst.ROLE.MEMBER));
				guild["members"] = members;
				JoinGuild(_guildId);
				return StateConst.STATE_OK;
			}
		}

		/// <summary>The guilds the player has asked to join.</summary>
		public List<int> EnrolledGuildIds()
		{
			lock (gate)
			{
				var ids = new List<int>();
				foreach (KeyValuePair<string, object> guild in Live("guilds"))
				{
					if (Wire.List(Wire.Get(Wire.Map(guild.Value), "enrolls")).Exists(_id => Wire.Int(_id) == PlayerId))
					{
						ids.Add(Wire.Int(guild.Key));
					}
				}
				return ids;
			}
		}

		/// <summary>
		/// Withdraws the player's request to a guild, or (with a target) the player's guild turns a
		/// player's request down, which its master or sub-master may do.
		/// </summary>
		public int CancelGuildEnroll(int _guildId, int _targetPlayerId)
		{
			lock (gate)
			{
				Dictionary<string, object> guild = LiveGuild(_targetPlayerId != 0 ? PlayerGuildId() : _guildId);
				if (_targetPlayerId != 0 && !IsGuildLeader(guild, PlayerId))
				{
					return StateConst.STATE_GUILD_NO_PERMISSION;
				}
				int target = _targetPlayerId != 0 ? _targetPlayerId : PlayerId;
				List<object> enrolls = Wire.List(Wire.Get(guild, "enrolls"));
				if (enrolls.RemoveAll(_id => Wire.Int(_id) == target) == 0)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				guild["enrolls"] = enrolls;
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// The player leaves the guild (its master may not), or (with a target) the master or a
		/// sub-master sends a member of lower role out.
		/// </summary>
		public int LeaveGuild(int _targetPlayerId)
		{
			lock (gate)
			{
				Dictionary<string, object> guild = LiveGuild(PlayerGuildId());
				int target = _targetPlayerId != 0 ? _targetPlayerId : PlayerId;
				Dictionary<string, object> member = GuildMemberOf(guild, target);
				if (guild == null)
				{
					return StateConst.STATE_GUILD_NOT_IN_GUILD;
				}
				if (member == null)
				{
					return StateConst.STATE_GUILD_MEMBER_DB_NO_RESULT;
				}
				if (target == PlayerId ? GuildRole(member) == GuildConst.ROLE.MASTER : !Outranks(guild, target))
				{
					return target == PlayerId ? StateConst.STATE_GUILD_MASTER_LIMIT : StateConst.STATE_GUILD_NO_PERMISSION;
				}
				List<object> members = Wire.List(Wire.Get(guild, "members"));
				members.Remove(member);
				guild["members"] = members;
				if (target == PlayerId)
				{
					Live("player")["guild_id"] = 0L;
				}
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// The master hands the guild to a member and becomes a member; or a member takes the place of
		/// a master who has been away CHANGE_MASTER_DAY days.
		/// </summary>
		public int ChangeGuildMaster(int _targetPlayerId)
		{
			lock (gate)
			{
				Dictionary<string, object> guild = LiveGuild(PlayerGuildId());
				Dictionary<string, object> own = GuildMemberOf(guild, PlayerId);
				Dictionary<string, object> target = GuildMemberOf(guild, _targetPlayerId);
				if (own == null || target == null || own == target)
				{
					return StateConst.STATE_GUILD_MEMBER_DB_NO_RESULT;
				}
				if (GuildRole(own) == GuildConst.ROLE.MASTER)
				{
					target["role"] = (long)GuildConst.ROLE.MASTER;
					own["role"] = (long)GuildConst.ROLE.MEMBER;
					return StateConst.STATE_OK;
				}
				if (GuildRole(target) != GuildConst.ROLE.MASTER || !GuildMasterAway(guild))
				{
					return StateConst.STATE_GUILD_NO_PERMISSION;
				}
				own["role"] = (long)GuildConst.ROLE.MASTER;
				target["role"] = (long)GuildConst.ROLE.MEMBER;
				return StateConst.STATE_OK;
			}
		}

		/// <summary>
		/// The master or a sub-master gives a member of lower role another role (not the master's).
		/// Refused past the number the role allows ("guild_roles" max).
		/// </summary>
		public int GiveGuildRole(int _targetPlayerId, int _role)
		{
			lock (gate)
			{
				Dictionary<string, object> guild = LiveGuild(PlayerGuildId());
				Dictionary<string, object> target = GuildMemberOf(guild, _targetPlayerId);
				Dictionary<string, object> role = null;
				foreach (object entry in Wire.List(Wire.Get(data, "guild_roles")))
				{
					role = Wire.Int(Wire.Get(Wire.Map(entry), "role")) == _role ? Wire.Map(entry) : role;
				}
				if (target == null || role == null || _role == (int)GuildConst.ROLE.MASTER)
				{
					return StateConst.STATE_WRONG_PARAMETERS;
				}
				if (!Outranks(guild, _targetPlayerId) || (_role == (int)GuildConst.ROLE.SUB_MASTER && GuildRole(GuildMemberOf(guild, PlayerId)) != GuildConst.ROLE.MASTER))
				{
					return StateConst.STATE_GUILD_NO_PERMISSION;
				}
				int max = Wire.Int(Wire.Get(role, "max"));
				if (max > 0 && Wire.List(Wire.Get(guild, "members")).FindAll(_member => Wire.Int(Wire.Get(Wire.Map(_member), "role")) == _role).Count >= max)
				{
					return StateConst.STATE_GUILD_MAX_ROLE;
				}
				target["role"] = (long)_role;
				return StateConst.STATE_OK;
			}
		}

		private int PlayerGuildId()
		{
			return Wire.Int(Wire.Get(Live("player"), "guild_id"));
		}

		private Dictionary<string, object> LiveGuild(int _guildId)
		{
			return Wire.Map(Wire.Get(Live("guilds"), _guildId.ToString()));
		}

		/// <summary>The player is in the guild now: it is the player's, and their requests to others are withdrawn.</summary>
		private void JoinGuild(int _guildId)
		{
			Live("player")["guild_id"] = (long)_guildId;
			foreach (object guild in Live("guilds").Values)
			{
				List<object> enrolls = Wire.List(Wire.Get(Wire.Map(guild), "enrolls"));
				enrolls.RemoveAll(_id => Wire.Int(_id) == PlayerId);
				Wire.Map(guild)["enrolls"] = enrolls;
			}
		}

		private static Dictionary<string, object> NewGuildMember(int _playerId, GuildConst.ROLE _role)
		{
			return new Dictionary<string, object>() { { "player_id", (long)_playerId }, { "role", (long)_role }, { "acc_exp_3days", 0L } };
		}

		private static Dictionary<string, object> GuildMemberOf(Dictionary<string, object> _guild, int _playerId)
		{
			return Wire.Map(Wire.List(Wire.Get(_guild, "members")).Find(_member => Wire.Int(Wire.Get(Wire.Map(_member), "player_id")) == _playerId));
		}

		private static Dictionary<string, object> GuildMemberWithRole(Dictionary<string, object> _guild, GuildConst.ROLE _role)
		{
			return Wire.Map(Wire.List(Wire.Get(_guild, "members")).Find(_member => GuildRole(Wire.Map(_member)) == _role));
		}

		private static GuildConst.ROLE GuildRole(Dictionary<string, object> _member)
		{
			return (GuildConst.ROLE)Wire.Int(Wire.Get(_member, "role"));
		}

		private bool IsGuildLeader(Dictionary<string, object> _guild, int _playerId)
		{
			GuildConst.ROLE role = GuildRole(GuildMemberOf(_guild, _playerId));
			return role == GuildConst.ROLE.MASTER || role == GuildConst.ROLE.SUB_MASTER;
		}

		/// <summary>The player leads the guild and the target is below them (a sub-master is below the master only).</summary>
		private bool Outranks(Dictionary<string, object> _guild, int _targetPlayerId)
		{
			GuildConst.ROLE target = GuildRole(GuildMemberOf(_guild, _targetPlayerId));
			bool master = GuildRole(GuildMemberOf(_guild, PlayerId)) == GuildConst.ROLE.MASTER;
			return IsGuildLeader(_guild, PlayerId) && target != GuildConst.ROLE.MASTER && (master || target != GuildConst.ROLE.SUB_MASTER);
		}

		/// <summary>An emblem id of 0 (none: the default emblem) or one the reference book holds.</summary>
		private static bool InRefBook(Dictionary<string, object> _book, string _list, object _id)
		{
			return Wire.Int(_id) == 0 || Wire.List(Wire.Get(_book, _list)).Exists(_held => Wire.Int(_held) == Wire.Int(_id));
		}
	}
}
