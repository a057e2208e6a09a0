// Stand-in for the game's servers: the home screen's notices: the present box (list, receive), the login bonus and the events of the banner.
using System;
using System.Collections.Generic;
using PacketConst = Saga.PacketConst;
using StateConst = Saga.StateConst;

namespace StandIn.Server
{
	public partial class GameServer
	{
		private const int INBOX_PAGE_SIZE = 20;

		/// <summary>A page of the present box's entries (data/home.json's "inbox"), with the pages and entries in all.</summary>
		[Packet(PacketConst.PK_INBOX_LIST)]
		private void InboxList(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			List<object> box = State.ListSection("inbox");
			int page = Math.Max(1, Wire.Int(Wire.Get(_request, "page"), 1));
			int from = Math.Min((page - 1) * INBOX_PAGE_SIZE, box.Count);
			_reply["inbox"] = box.GetRange(from, Math.Min(INBOX_PAGE_SIZE, box.Count - from));
			_reply["page"] = (long)page;
			_reply["max_page"] = (long)Math.Max(1, (box.Count + INBOX_PAGE_SIZE - 1) / INBOX_PAGE_SIZE);
			_reply["inbox_count"] = (long)box.Count;
			_reply["is_check_item_limit"] = 0L;
		}

		/// <summary>
		/// The entries received (receive_content), and the player, items and tokens they went to; an entry not in
		/// the box is refused.
		/// </summary>
		[Packet(PacketConst.PK_INBOX_GET)]
		private void InboxReceive(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			var ids = new List<long>();
			foreach (object id in Wire.List(Wire.Get(_request, "inbox_ids")))
			{
				ids.Add(Wire.Long(id));
			}
			List<object> received = State.ReceiveInbox(ids);
			if (received == null)
			{
				_reply["state_code"] = (long)StateConst.STATE_WRONG_PARAMETERS;
				return;
			}
			_reply["receive_content"] = Wire.ToJson(received);
			_reply["convert_list"] = new List<object>();
			GrantedReply(received, _reply);
		}

		/// <summary>After contents are given, the player, the items among them and the tokens go back, for the game's UpdateGameModels.</summary>
		private void GrantedReply(List<object> _contents, Dictionary<string, object> _reply)
		{
			var itemIds = new List<int>();
			foreach (object content in _contents)
			{
				if (Wire.Int(Wire.Get(Wire.Map(content), "content_type")) == Saga.CommonConst.CONTENT_TYPE_ITEM)
				{
					itemIds.Add(Wire.Int(Wire.Get(Wire.Map(content), "content_id")));
				}
			}
			_reply["player"] = Wire.ToJson(State.Section("player"));
			_reply["items"] = Wire.ToJson(State.GetItems(itemIds));
			_reply["tokens"] = Wire.ToJson(State.Section("tokens"));
		}

		/// <summary>
		/// The login bonus calendar with the days received; on the first request of a day also that day
		/// (current_count), given to the player.
		/// </summary>
		[Packet(PacketConst.PK_LOGIN_BONUS_GET_BONUS)]
		private void LoginBonus(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			Dictionary<string, object> today = State.TakeLoginBonus();
			Dictionary<string, object> bonus = State.Section("login_bonus");
			long current = Wire.Long(Wire.Get(bonus, "current_count"));
			List<object> loop = Wire.List(Wire.Get(bonus, "loop"));
			foreach (object day in loop)
			{
				Wire.Map(day)["obtained"] = Wire.Long(Wire.Get(Wire.Map(day), "count")) <= current ? 1L : 0L;
			}
			_reply["loop_login_bonus_list"] = Wire.ToJson(loop);
			if (today != null)
			{
				_reply["current_count"] = current;
				GrantedReply(new List<object>() { today }, _reply);
			}
		}

		/// <summary>The events (data/home.json's "events"), for the home banner and the event list.</summary>
		[Packet(PacketConst.PK_EVENT_TOP)]
		private void EventTop(Dictionary<string, object> _request, Dictionary<string, object> _reply)
		{
			_reply["event"] = State.ListSection("events");
		}
	}
}
