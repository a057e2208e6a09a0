/*
 * Lists world chat channels in pages of 50 and fetches their room state from the game server.
 * Awake registers a packet handler and builds one range per page. It then waits for worldChannel
 * to be set before requesting the page holding that channel. The room info reply fills
 * currentState and roomOption and resizes the scroll; Dispose, also run on destroy, unregisters
 * the handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace Saga
{
public class ChatWorldChannels : MonoBehaviour, System.IDisposable {
	[SerializeField] InfiniteScroll infScroll;
	[SerializeField] Text channelCaption;

	public JSONNode currentState { get; private set; }
	public Dictionary<string, RoomOption> roomOption { get; private set; }
	public static int maxChannel = 999;
	public class MyRange {
		public int start;
		public int count;
 		public override string ToString() {
			// Prints the start and the last channel of the page, e.g. 51-100; count holds that end
			// value, not a length.
			return string.Format("{0}-{1}", start, count);
		}
	}
	public List<MyRange> selectOptions = new List<MyRange>();
	public string worldChannel = "0";

	int chunkNo = 0;
	int chunk = 50;
	int maxPage;
	bool isInitialized;

	SessionBase.EventHandler packetDispatchHandler;

	void Awake() {
		packetDispatchHandler = Network.Instance.GetPacketHandler(this);
		Network.Instance.RegisterPacketHandler(packetDispatchHandler);
		StartCoroutine(Initialize());
	}

	IEnumerator Initialize() {
		// With 999 channels and 50 per page this gives 20 pages, the last covering 951-999.
		maxPage = Mathf.CeilToInt((float)maxChannel / chunk);
		for (int i = 1; i <= maxPage; i++) {
			MyRange range = GetRange(i);
			selectOptions.Add(range);
		}

		while (worldChannel == "0") {
			yield return null;
		}

		// Channel 120 becomes 119, which gives page index 2, the 101-150 range; zero or negative
		// values fall on page 0.
		int zeroOrigin = Extensions.ToInt(worldChannel) - 1;
		chunkNo = (0 < zeroOrigin ? zeroOrigin : 0) / chunk;

		LoadRoomInfo(chunkNo);
		yield return null;

		isInitialized = true;
	}

	public void OnClickChannelGroup() {
		SoundPlayer.Instance.PlayButtonOK();
		ChatChangeChannelGroupPopup.Show(transform, this);
	}

	public void OnOptionSelected(int _index) {
		SoundPlayer.Instance.PlayButtonOK();
		chunkNo = _index;
		LoadRoomInfo(_index);
	}

	public void LoadRoomInfo(int _index) {
		LoadingManager.Instance.ShowLoading(1.0f);
		currentState = null;
		MyRange range = selectOptions[_index];
		Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_CHAT_ROOM_INFO,
			new Dictionary<string, object>(){
				{ "channel_from", range.start },
				{ "channel_to", range.count },
			}
		));
	}

	MyRange GetRange(int _chunkNo) {
		MyRange range = new MyRange();
		// Page 3 gives start 101 and end 150; the end is capped at maxChannel.
		range.start = 1 + (_chunkNo - 1) * chunk;
		range.count = Mathf.Min(chunk * _chunkNo, maxChannel);
		return range;
	}

	public string CountToChannel(int _count, int _offset) {
		int currentChunkNo = chunkNo;
		// Maps a list position within the current page to a channel number, e.g. page index 1,
		// count 4 and offset 1 give 56. Numbers past maxChannel come back empty.
		int num = currentChunkNo * chunk + 1 + _count + _offset;
		if (maxChannel < num) {
			return string.Empty;
		} else {
			return num.ToString();
		}
	}

	public string GetRoomState(string _channel) {
		// Null until a room info reply arrives, and again while a new page is being requested.
		return currentState == null ? null : (string)currentState[_channel];
	}

	public int GetRoomOption(string key, string strCh) {
		if (roomOption != null && roomOption.ContainsKey(key) && roomOption[key].data.ContainsKey(strCh)) {
			return roomOption[key].data[strCh];
		}
		return 0;
	}

	[PacketDispatch(PacketConst.PK_CHAT_ROOM_INFO)]
	public PacketResult ReceiveRoomInfo(IMessage _msg) {
		LoadingManager.Instance.HideLoading();

		if (!_msg.IsStateOK) {
			return PacketResult.POPUP_FAILURE;
		}

		if (infScroll == null) {
			return PacketResult.SUCCESS;
		}

		currentState = SimpleJSON.JSON.Parse(_msg.MessageData["json_room_info"].ToString());

		Dictionary<string, RoomOption> datas = new Dictionary<string, RoomOption>();
		if (_msg.MessageData.ContainsKey("room_info")) {
			Dictionary<string, object> msgRoomInfo = (Dictionary<string, object>)_msg.MessageData["room_info"];
			if (msgRoomInfo.ContainsKey("columns")) {
				foreach (string _key in (List<object>)msgRoomInfo["columns"]) {
					if (!datas.ContainsKey(_key)) {
						datas.Add(_key, new RoomOption());
					}
				}
			}
			if (msgRoomInfo.ContainsKey("values")) {
				// Each row is stored under its first value as the channel key. Columns are paired
				// with row values by position, in the order datas enumerates its keys.
				foreach (List<object> _rows in (List<object>)msgRoomInfo["values"]) {
					int _i = 0;
					foreach (string _key in datas.Keys) {
						datas[_key].data.Add(_rows[0].ToString(), Extensions.ToInt(_rows[_i]));
						_i++;
					}
				}
			}
			// Replaced only when the reply carries room_info; otherwise the previous table stays.
			roomOption = datas;
		}

		// Two channels per scroll row, rounded up, e.g. 50 entries give 25 rows.
		int row = Mathf.CeilToInt((float)currentState.Count / 2.0f);
		infScroll.Initialize(row, 0);

		if (infScroll.isInitialized) {
			infScroll.ResetData();
		}

		channelCaption.text = selectOptions[chunkNo].ToString();

		return PacketResult.SUCCESS;
	}

	[PacketDispatch(PacketConst.PK_CHAT_CHANGE_WORLD_CHANNEL)]
	public PacketResult ReceiveChangeWorldChannel(IMessage _msg) {
		LoadingManager.Instance.HideLoading();

		if (_msg.IsStateOK) {
			return PacketResult.SUCCESS;
		}
		else if (_msg.StateCode == StateConst.STATE_CHAT_ROOM_CAPACITY) {
			MessageBox.Show(I18n.Instance.t("chat_ch_capacity", "chat"));
			return PacketResult.SUCCESS;
		}

		return PacketResult.POPUP_FAILURE;
	}

	public void OnDestroy() {
		Dispose();
	}

	public void Dispose() {
		Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
		// If disposal comes before initialization completes, the loading overlay from the first
		// request may still be showing, so it is hidden here.
		if (!isInitialized) {
			LoadingManager.Instance.HideLoading();
		}
	}
}
}
