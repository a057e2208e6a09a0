/*
 * Requests the login bonus from the game server and keeps the parsed result: a repeating loop
 * list, a one-time list, calendar entries and the current loop item. The constructor registers
 * this object's packet handler with Network, and Dispose unregisters it. CheckLoginBonus clears
 * statusOK, sets waitinig and sends the request. The reply reaches ReceivedGetLoginBonus through
 * the PacketDispatch tag; it sets statusOK and rebuilds every list through SetObtainLoginBonus.
 * waitinig and IsNewLoginBonus then show whether a reply was handled and whether it named a
 * current item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Saga
{
	public class LoginBonus : IDisposable
	{
		/// <summary>
		/// The same tag is used by the request in CheckLoginBonus and by the PacketDispatch
		/// attribute on the reply handler.
		/// </summary>
		private const int GET_LOGIN_BONUS_TAG = 1401;

		public LoginBonus()
		{
			// A new instance always starts with a null handler, so each construction registers
			// one. Dispose is its only removal.
			if (packetDispatchHandler == null)
			{
				//SendHandlerを基底クラスにしているけど、ここで使ってるのは実質Pullパケットになっちゃってる
				packetDispatchHandler = Network.Instance.GetPacketHandler<LoginBonus>(this);
				Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			}
		}

		private List<LoginBonus.ObtainItem> loopObtainItems = new List<ObtainItem>();
		private List<LoginBonus.ObtainItem> onceObtainItems = new List<ObtainItem>();
		[SerializeField] [ReadOnly] private List<CalendarLoginBonusData> _calendarLoginBonusList = new List<CalendarLoginBonusData>();
		public List<CalendarLoginBonusData> calendarLoginBonusList { get { return _calendarLoginBonusList; } }

		private SessionBase.EventHandler packetDispatchHandler;
		private bool statusOK = false;
		private int currentCount = 0;
		private ObtainItem currentObtainItem;
		public bool waitinig;

		/// <summary>
		/// The five-argument constructor fills the loop-list shape, with a count and an obtained
		/// flag. The other constructor fills the one-time shape, with a comment and an optional
		/// star and equipment type. Fields that a constructor does not set keep their defaults.
		/// </summary>
		public class ObtainItem
		{
			public int ContentType = 0;
			public int ContentId = 0;
			public int ContentAmount = 0;
			public int Star = 0;
			public int EquipmentType = 0;
			public int Count = 0;
			public bool Obtained = false;

			public string CommentText = string.Empty;

			public ObtainItem() { }

			public ObtainItem(int _type, int _id, int _amount, int _count, bool _obtained)
			{
				ContentType = _type;
				ContentId = _id;
				ContentAmount = _amount;
				Count = _count;
				Obtained = _obtained;
			}

			public ObtainItem(int _type, int _id, int _amount, string _commentText, int _star = 0, int _equipmentType = 0)
			{
				ContentType = _type;
				ContentId = _id;
				ContentAmount = _amount;
				CommentText = _commentText;
				Star = _star;
				EquipmentType = _equipmentType;
			}
		}

		public bool IsNewLoginBonus()
		{
			// True only after a handled reply whose current_count selected an existing loop item.
			return (statusOK && currentObtainItem != null);
		}

		public int GetCurrentCount()
		{
			return currentCount;
		}

		public ObtainItem GetCurrentObtainItem()
		{
			return currentObtainItem;
		}

		public List<LoginBonus.ObtainItem> GetLoopObtainItems()
		{
			return loopObtainItems;
		}

		public List<LoginBonus.ObtainItem> GetOnceObtainItems()
		{
			return onceObtainItems;
		}

		public void CheckLoginBonus()
		{
			// Clearing statusOK first makes IsNewLoginBonus report false until the reply is
			// handled.
			statusOK = false;
			waitinig = true;

			Network.Instance.GameServer.Send( PacketMessage.Create( GET_LOGIN_BONUS_TAG, null, 30 ) );
		}

		[PacketDispatch(GET_LOGIN_BONUS_TAG)]
		public PacketResult ReceivedGetLoginBonus(IMessage _msg)
		{
			// A reply without state_code returns a reload-popup result before anything changes.
			// waitinig stays true and the lists keep their previous contents.
			if (!_msg.MessageData.ContainsKey("state_code")) {
				return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
			}

			statusOK = true;

			SetObtainLoginBonus( _msg );

			waitinig = false;

			return PacketResult.SUCCESS;
		}

		private void SetObtainLoginBonus(IMessage _msg)
		{
			// Every result is reset first, so a state_code other than 1 leaves empty lists, a
			// count of 0 and no current item.
			currentObtainItem = null;
			currentCount = 0;

			loopObtainItems.Clear();
			onceObtainItems.Clear();
			_calendarLoginBonusList.Clear();

			if (_msg.MessageData["state_code"].ToInt() != 1)
			{
				return;
			}

			if (_msg.MessageData.ContainsKey("loop_login_bonus_list"))
			{
				// The raw value is turned back into text and parsed by SimpleJSON. obtained counts
				// as true only when it is 1.
				SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(_msg.MessageData["loop_login_bonus_list"].ToString());
				if (node != null)
				{
					for (int i = 0; i < node.Count; i++)
					{
						loopObtainItems.Add( new ObtainItem( node[i]["content_type"].AsInt, node[i]["content_id"].AsInt, node[i]["content_amount"].AsInt, node[i]["count"].AsInt, node[i]["obtained"].AsInt == 1 ? true : false ) );
					}
				}
			}

			if (_msg.MessageData.ContainsKey("once_login_bonus_list"))
			{
				SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(_msg.MessageData["once_login_bonus_list"].ToString());
				if (node != null)
				{
					for (int i = 0; i < node.Count; i++)
					{
						// The constructor is chosen by which optional keys exist: both
						// equipment_type and star, star alone, or neither. An entry with
						// equipment_type but no star falls to the last case, and its equipment
						// type is dropped.
						if (node[i].ContainsKey("equipment_type") && node[i].ContainsKey("star"))
						{
							onceObtainItems.Add(new ObtainItem(node[i]["content_type"].AsInt, node[i]["content_id"].AsInt, node[i]["content_amount"].AsInt, (string)node[i]["comment_text"], node[i]["star"].AsInt, node[i]["equipment_type"].AsInt));
						}
						else if (node[i].ContainsKey("star"))
						{
							onceObtainItems.Add(new ObtainItem(node[i]["content_type"].AsInt, node[i]["content_id"].AsInt, node[i]["content_amount"].AsInt, (string)node[i]["comment_text"], node[i]["star"].AsInt));
						}
						else
						{
							onceObtainItems.Add(new ObtainItem(node[i]["content_type"].AsInt, node[i]["content_id"].AsInt, node[i]["content_amount"].AsInt, (string)node[i]["comment_text"]));
						}
					}
				}
			}

			if (_msg.MessageData.ContainsKey("calendar_login_bonus_list"))
			{
				// If the value is not a list, all calendar entries are skipped.
				var calendarLoginBonusListRaw = _msg.MessageData["calendar_login_bonus_list"] as List<object>;
				if (calendarLoginBonusListRaw != null)
				{
					for (var i = 0; i < calendarLoginBonusListRaw.Count; i++)
					{
						var dictionary = calendarLoginBonusListRaw[i] as Dictionary<string, object>;

						var calendarLoginBonus = new CalendarLoginBonusData(dictionary);
						_calendarLoginBonusList.Add(calendarLoginBonus);
					}
				}
			}

			if (_msg.MessageData.ContainsKey("current_count"))
			{
				this.currentCount = _msg.MessageData["current_count"].ToInt();
				// current_count is 1-based into the loop list, e.g. 3 selects loopObtainItems[2];
				// a count of 0 or one beyond the list length leaves no current item.
				this.currentObtainItem = (currentCount >= 1 && currentCount <= loopObtainItems.Count) ? loopObtainItems[currentCount - 1] : null;
			}
		}

		public void Dispose()
		{
			// Counterpart to the registration in the constructor, using the same handler object.
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		}
	}
}
