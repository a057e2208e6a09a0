/*
 * Drives a debug screen that edits the player's server-side data. Button handlers fill input
 * fields from localized item and equipment lists, send numbered packets through the game server
 * and react to the replies. Init waits for the "equipment" and "item" localization tables, then
 * builds searchable "id@name" lists that two InfiniteScroll views read through GetItemWithNum and
 * GetEquipmentWithNum. Reply handlers update the game models and count down sendNum to decide when
 * to queue a completion popup. They also clear the waiting flag and set state, which the equip and
 * unequip coroutines poll so that only one such request is in flight at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class SuperUser : SceneMainBase
	{
		// リストで管理
		[SerializeField]
		List<GameObject> pages = new List<GameObject>();
		/// <summary>
		/// Index into pages of the page currently shown; ChangePage deactivates this entry before
		/// switching, so it must match the active page.
		/// </summary>
		int pageIndex = 0;
		/// <summary>
		/// Set by RemoveEquipment and SetEquipment, cleared by the 307 and 302 reply handlers;
		/// coroutines spin on it to wait for the reply.
		/// </summary>
		bool waiting;
		/// <summary>
		/// Full sorted "id@name" list of items; items is the filtered view rebuilt from it by
		/// NarrowDownItem.
		/// </summary>
		List<string> itemsMaster = new List<string>();
		List<string> items = new List<string>();

		/// <summary>
		/// Full sorted "id@name" list of equipment; NarrowDownEquipment filters it into equipments.
		/// </summary>
		List<string> equipmentsMaster = new List<string>();
		List<string> equipments = new List<string>();

		/// <summary>
		/// Last StateCode from a 302 reply, where 1 is treated as success; SetEquipment resets it
		/// to 1 before each send.
		/// </summary>
		private int state = 1;

		Queue<System.Action> popupQueue = new Queue<System.Action>();

		[SerializeField]
		DebugCharacterList	debugCharacterList;
		[SerializeField]
		Image				selectedCharacterIdImage;
		[SerializeField]
		InputField			selectedCharacterIdText;
		[SerializeField]
		Dropdown			equipmentDropdown;
		[SerializeField]
		InputField			selectedEquipmentIdText;
		[SerializeField]
		Text				selectedEquipmentText;
		[SerializeField]
		InfiniteScroll		infiniteScollEquipmentIds;
		[SerializeField]
		RectTransform		rectEquipmentPopup;

		[SerializeField]
		Dropdown			equipmentSequenceDropdown;
		[SerializeField]
		InputField			selectedEquipmentSequenceIdText;

		[SerializeField]
		Dropdown			contentTypeDropdown;
		[SerializeField]
		InputField			selectedContentTypeText;

		[SerializeField]
		InputField			selectedItemIdText;
		[SerializeField]
		Text				selectedItemText;
		[SerializeField]
		InfiniteScroll		infiniteScollItemIds;
		[SerializeField]
		InputField			inputSearchWord;
		[SerializeField]
		InputField			inputSearchWordEquipment;

		const int EQUIPMENT_INDEX = 2;
		const int PRESENT_BOX_INDEX = 3;

		[SerializeField]
		Dropdown			contentCategoryDropdown;
		[SerializeField]
		InputField			selectedContentCategoryText;

		[SerializeField]
		Button maxManaButton;
		[SerializeField]
		Button maxGemButton;

		[SerializeField]
		InputField			equipmentLevel;
		[SerializeField]
		InputField			equipmentStar;
		[SerializeField]
		InputField			equipmentSkillLevel;

		public enum OrderField : int
		{
			SEQUENCE_ID,
			RARITY,
			LEVEL,
			PHYSICAL_ATTACK,
			PHYSICAL_DEFENCE,
			SKILL_LEVEL,
			MAGICAL_ATTACK,
			MAGICAL_DEFENCE,
			AGILITY,
			HP,
			HIT,
			DODGE,
		};

		public override string GetTutorialName()
		{
			return "none";
		}

		/// <summary>
		/// Out-of-range indices return an empty string instead of throwing.
		/// </summary>
		public string GetItemWithNum(int _num)
        {
			return items.Count > _num ? items[_num] : string.Empty;
        }
		public string GetEquipmentWithNum(int _num)
        {
			return equipments.Count > _num ? equipments[_num] : string.Empty;
        }

		protected override void Start()
        {
			base.Start();
			// Init is a coroutine because it must yield until the localization tables finish
			// loading.
			StartCoroutine("Init");
        }

		IEnumerator Init()
        {
			LoadingManager.Instance.FadeIn(0.2f);
			if(debugCharacterList != null)
			{
				// On a pick, the id goes into the input field; a character the player lacks is
				// first requested with packet 100011 using that id.
				debugCharacterList.clickCallback = ( bool hasChara, int characterId, int skinEquipmentId ) => {
					selectedCharacterIdText.text = characterId.ToString();
					if( !hasChara )
					{
						OnSendPacket( 100011, new Dictionary<string, object>() {
							{"id",Extensions.ToInt(selectedCharacterIdText.text)}
						});

					}
					debugCharacterList.OnClose();
					// キャラ画像を差し替え
					Singleton<ResourceManager>.Instance.LoadCharacterIcon( characterId, 1, _ab => {
						selectedCharacterIdImage.sprite = _ab;
					} );
				};

			}

			I18n.Instance.Load("equipment");
			I18n.Instance.Load("item");

			// Polls once per frame; the list builders below read both tables and would find no
			// keys before loading ends.
			while(!I18n.Instance.IsLoaded("equipment") || !I18n.Instance.IsLoaded("item"))
				yield return null;

			EquipmentDropdownInit();

			EquipmentSequenceDropdownInit();

			OnContentTypeSelectID();

			ItemDropdownInit();

			// Scans from the end, so if several pages start active, the last one becomes
			// pageIndex.
			for (int i = pages.Count - 1; i >= 0; i--)
			{
				if (pages[i].activeSelf)
				{
					pageIndex = i;
					break;
				}
			}
		}

		public void OnDestroy()
        {
		}

		/// <summary>
		/// Builds the equipment list from localization keys; any key containing "name" becomes
		/// "id@text" with "name_" stripped, e.g. key "name_1001" gives "1001@" plus its text.
		/// </summary>
		public void EquipmentDropdownInit()
		{
			equipmentsMaster.Clear();
			Dictionary<string, string>.KeyCollection keyCol = I18n.Instance.Keys("equipment");

			foreach (string key in keyCol)
            {
				if(key.IndexOf("name") != -1)
					equipmentsMaster.Add(key.Replace("name_", string.Empty) + "@" + I18n.Instance.t(key, "equipment"));
			}

			// Default string sort, so ids order lexically: "10@..." comes before "2@...".
			equipmentsMaster.Sort();

			equipments = new List<string>(equipmentsMaster);

			// Preselects the first entry; this needs at least one matching key, because an empty
			// list would throw here.
			OnEquipmentSelectID(equipments[0]);

			// 2ページ目が表示されている場合にだけ初期化
			if (pages[2].activeSelf)
				infiniteScollEquipmentIds.Initialize(equipments.Count, 0);
		}

		/// <summary>
		/// Lists every owned equipment instance as "sequenceKey@itemName";
		/// OnEquipmentSequenceSelectID reads the part before "@".
		/// </summary>
		public void EquipmentSequenceDropdownInit()
		{
			equipmentSequenceDropdown.options.Clear();
			foreach(KeyValuePair<long, Equipment> pair in GameManager.Instance.equipmentHolder.Gets())
			{
				Equipment _equipment = pair.Value;
				equipmentSequenceDropdown.options.Add(new Dropdown.OptionData(pair.Key + "@" + _equipment.itemName));
			}

			equipmentSequenceDropdown.value = 0;
		}


		/// <summary>
		/// The item list starts with items and then appends every equipment entry, each half sorted
		/// on its own. itemsMaster holds only the items, so a search drops the equipment entries.
		/// </summary>
		public void ItemDropdownInit()
        {
			itemsMaster.Clear();
			Dictionary<string, string>.KeyCollection keyCol = I18n.Instance.Keys("item");

			foreach (string key in keyCol)
			{
				if (key.IndexOf("name") != -1)
					itemsMaster.Add(key.Replace("name_", string.Empty) + "@" + I18n.Instance.t(key, "item"));
			}
			itemsMaster.Sort();
			items = new List<string>(itemsMaster);

			//装備も含めての初期化
			Dictionary<string, string>.KeyCollection keyCol2 = I18n.Instance.Keys("equipment");
			List<string> equipmentsTemp = new List<string>();
			foreach (string key in keyCol2)
			{
				if (key.IndexOf("name") != -1)
					equipmentsTemp.Add(key.Replace("name_", string.Empty) + "@" + I18n.Instance.t(key, "equipment"));
			}
			equipmentsTemp.Sort();
			items.AddRange(new List<string>(equipmentsTemp));

			// Like the equipment list, this needs at least one entry to preselect.
			OnItemSelectID( items[0] );

			// 3ページ目が表示されている場合にだけ初期化
			if (pages[3].activeSelf)
				infiniteScollItemIds.Initialize(items.Count, 0);
		}
		public void OnSelectCharacterId()
		{
			debugCharacterList.Open( false, false);
		}

		public void OnMaxMana()
		{
			// Fills the sibling "num" InputField next to the button; it only sets text, and
			// nothing is sent until the user submits.
			InputField target = maxManaButton.transform.parent.Find("num").GetComponent<InputField>();
			target.text = GameManager.Instance.master.CommonMaster.Data.MANA_LIMIT.ToString();
		}
		public void OnMaxGem()
		{
			InputField target = maxGemButton.transform.parent.Find("num").GetComponent<InputField>();
			// Fills in the amount that would bring free gems up to the limit, e.g. limit 1000 and
			// gemFree 300 give 700.
			target.text = (GameManager.Instance.master.CommonMaster.Data.GEM_LIMIT - GameManager.GetPlayer().gemFree).ToString();
		}

		/// <summary>
		/// Incremented once per tutorial packet sent and decremented by ReceiveProgress on each OK
		/// reply.
		/// </summary>
		int tutorialCallbackCount = 0;
		public void OnTutorialEnd()
		{
			string[] _stepName = new string[] {
				"characters",
				"blacksmith",
				"shop",
				"guild",
				"arena",
			};

			// Sends one 2302 progress packet per named step, with phase 9999 and save true,
			// counting each so ReceiveProgress can tell when all have answered.
			for (int i = 0; i < _stepName.Length; i++)
			{
				tutorialCallbackCount++;
				OnSendPacket(2302, new Dictionary<string, object>()
				{
					{"name",_stepName[i] },
					{"version",1 },
					{"step",1 },
					{"phase",9999 },
					{"save",true },
				});
			}
			// The scene load is requested right after sending, without waiting for the replies
			// that ReceiveProgress counts.
			SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
		}
		public void OnEquipmentSelectID()
		{
			// Dropdown captions use the "id@label" form; only the id part goes into the field.
			string[] _s = equipmentDropdown.captionText.text.Split('@');
			selectedEquipmentIdText.text = _s[0];
		}
		public void OnEquipmentSequenceSelectID()
		{
			string[] _s = equipmentSequenceDropdown.captionText.text.Split('@');
			selectedEquipmentSequenceIdText.text = _s[0];
		}
		public void OnContentTypeSelectID()
		{
			string[] _s = contentTypeDropdown.captionText.text.Split('@');
			selectedContentTypeText.text = _s[0];
		}
		/// <summary>
		/// Shows the id in one field and the full "id@name" string in another.
		/// </summary>
		public void OnItemSelectID(string _param)
		{
			string[] _s = _param.Split('@');
			selectedItemIdText.text		= _s[0];
			selectedItemText.text		= _param;
		}

		public void NarrowDownItem()
        {
			string _word = inputSearchWord.text;
			items.Clear();

			// The search word is used as a regular expression, so characters such as "." or "["
			// carry pattern meaning.
			if(_word != string.Empty)
            {
				for (int i = 0; i < itemsMaster.Count; i++)
				{
					string a = itemsMaster[i];

					if (System.Text.RegularExpressions.Regex.IsMatch(a, _word))
					{
						items.Add(itemsMaster[i]);
					}
				}
			}
			else
            {
				// A new list is built here instead of reusing the cleared one, so items never
				// aliases itemsMaster.
				items = new List<string>(itemsMaster);
			}

			// The scroll view is reset and resized to the new count so its cells read fresh
			// entries through GetItemWithNum.
			infiniteScollItemIds.ResetData();
			infiniteScollItemIds.Initialize(items.Count, 0);
		}

		public void OnEquipmentSelectID(string _param)
        {
			string[] _s = _param.Split('@');
			selectedEquipmentIdText.text = _s[0];
			// Index 1 requires the parameter to contain "@"; the dropdown entries built here
			// always do.
			selectedEquipmentText.text = _s[1];

			// Selecting an entry closes the result popup by moving it off to y 460.
			HideEquipomentPopup();
		}

		public void NarrowDownEquipment()
		{
			string _word = inputSearchWordEquipment.text;
			equipments.Clear();

			if (_word != string.Empty)
			{
				for (int i = 0; i < equipmentsMaster.Count; i++)
				{
					string a = equipmentsMaster[i];

					if (System.Text.RegularExpressions.Regex.IsMatch(a, _word))
					{
						equipments.Add(equipmentsMaster[i]);
					}
				}
			}
			else
			{
				equipments = new List<string>(equipmentsMaster);
			}

			infiniteScollEquipmentIds.ResetData();
			infiniteScollEquipmentIds.Initialize(equipments.Count, 0);

			// The popup opens only when the search has results; an empty result hides it.
			if (equipments.Count > 0)
				ShowEquipmentPopup();
			else
				HideEquipomentPopup();
		}

		public void ShowEquipmentPopup()
        {
			// Showing and hiding only move the popup's local y between 60 and 460; it stays active
			// the whole time.
			rectEquipmentPopup.localPosition = new Vector2(rectEquipmentPopup.localPosition.x, 60.0f);
		}

		public void HideEquipomentPopup()
		{
			rectEquipmentPopup.localPosition = new Vector2(rectEquipmentPopup.localPosition.x, 460.0f);
		}


		public void OnContentCategorySelectID()
		{
			string[] _s = contentCategoryDropdown.captionText.text.Split('@');
			selectedContentCategoryText.text = _s[0];
		}

		/// <summary>
		/// Pages 3 and 2 hold the item and equipment scroll views, which are rebuilt from the
		/// current filtered lists whenever one of those pages opens.
		/// </summary>
		public void ChangePage(int _page)
        {
			pages[pageIndex].SetActive(false);
			pageIndex = _page;
			pages[pageIndex].SetActive(true);

			if (pages[3].activeSelf)
				infiniteScollItemIds.Initialize(items.Count, 0);
			else if (pages[2].activeSelf)
				infiniteScollEquipmentIds.Initialize(equipments.Count, 0);
		}

		public void OnSendPacket(int _packet, Dictionary<string, object> _dic)
        {
			// Resets the countdown, so a single send is expected to produce one completion popup;
			// each call resets it again.
			sendNum = 1;
			Network.Instance.GameServer.Send(PacketMessage.Create(_packet, _dic, 30));
		}

		public void OnSendPacketN(int _packet, Dictionary<string, object> _dic, int _num)
        {
			// Zero or negative counts send nothing and do not show the loading overlay.
			if (_num <= 0)
				return;

			LoadingManager.Instance.ShowLoading();

			// The reply handler decrements this per OK reply and hides the loading overlay when it
			// reaches zero, e.g. _num 3 finishes on the third OK reply.
			sendNum = _num;
			StartCoroutine(SendPacketRepeat(_packet, _dic, _num));
		}

		IEnumerator SendPacketRepeat(int _packet, Dictionary<string, object> _dic, int _num)
		{
			for (int i = 0; i < _num; i++)
			{
				// Each send gets its own copy of the parameters, and the loop yields one frame
				// between sends.
				Dictionary<string, object> sendDic = new Dictionary<string, object>(_dic);

				Network.Instance.GameServer.Send(PacketMessage.Create(_packet, sendDic, 30));

				yield return null;
			}
		}



		/// <summary>
		/// Count of outstanding replies before the completion popup; shared by every send path
		/// through OnSendPacket and OnSendPacketN.
		/// </summary>
		int sendNum = 1;
		[PacketDispatch(100001)]
		[PacketDispatch(100002)]
		[PacketDispatch(100003)]
		[PacketDispatch(100004)]
		[PacketDispatch(100005)]
		[PacketDispatch(100006)]
		[PacketDispatch(100007)]
		[PacketDispatch(100008)]
		[PacketDispatch(100009)]
		[PacketDispatch(100010)]
		[PacketDispatch(100011)]
		[PacketDispatch(100012)]
		[PacketDispatch(100013)]
		[PacketDispatch(100014)]
		[PacketDispatch(100015)]
		[PacketDispatch(100016)]
		[PacketDispatch(100017)]
		[PacketDispatch(100018)]
		[PacketDispatch(100019)]
		[PacketDispatch(100020)]
		[PacketDispatch(100021)]
		[PacketDispatch(100022)]
		[PacketDispatch(100023)]
		[PacketDispatch(100024)]
		[PacketDispatch(100025)]
		[PacketDispatch(100026)]
		[PacketDispatch(100027)]
		[PacketDispatch(100028)]
		[PacketDispatch(100030)]
		[PacketDispatch(100034)]
		public PacketResult ReceivedSuperUserPlayerModify(IMessage _msg)
		{
			// The formatted log string is built from the reply's JSON.
			string _str = "\n[Socket] Received PacketType : " + _msg.PacketType + "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<"
							+ "[JsonParameters]\n";
			_str += Utility.FormatJson(_msg.JsonMessage);

			// On a failure state the error popup is queued and the method returns early, so
			// sendNum is not decremented and the models are not updated.
			if (!_msg.IsStateOK)
			{
				PopupManager.Instance.AddImmediately( () => {
					SoundPlayer.Instance.PlayVoice("107002_home_4");
					// State code 6 gets its own message; every other failure code shows a generic
					// update-failed message.
					if (_msg.StateCode == 6)
					{
						return MessageBox.Show("アクセス権がありません\nState Code : " + _msg.StateCode, "エラー", (sender, result) =>
						{
							CheckPopup(result);
						}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK_CANCEL).gameObject;
					}
					else
					{
						return MessageBox.Show("更新失敗しました\nState Code : " + _msg.StateCode, "エラー", (sender, result) =>
						{
							CheckPopup(result);
						}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK_CANCEL).gameObject;
					}
				});
				// Queued popups are only pumped here when none is showing; otherwise the current
				// popup's CheckPopup continues the queue.
				if (!PopupManager.Instance.isShowing)
					PopupManager.Instance.CheckContents();

				return PacketResult.SUCCESS;
			}
			else
			{
				sendNum--;
			}

			GameManager.Instance.UpdateGameModels(_msg);

			// Looks up, by reflection over PacketConst's int fields, the field name whose value
			// equals the packet type. The last match wins, and the raw number is used if none
			// matches.
			string _key = null;
			System.Type t = typeof(PacketConst);
			System.Reflection.FieldInfo[] fields = t.GetFields();
			foreach (System.Reflection.FieldInfo fieldInfo in fields)
			{
				if (fieldInfo.FieldType == typeof(int))
				{
					int _v = (int)fieldInfo.GetValue(fieldInfo.Name);
					if (_v == _msg.PacketType)
						_key = fieldInfo.Name;
				}
			}
			if (_key == null)
				_key = _msg.PacketType.ToString();


			// These four packet types are the per-equipment star, level, skill-level and 100030
			// updates. They skip the sequence-list rebuild and the completion popup, so bulk runs
			// do not open one popup per reply.
			if (_msg.PacketType != 100021 && _msg.PacketType != 100023
					&& _msg.PacketType != 100024 && _msg.PacketType != 100030)
			{
				// ギアだけリストも変わってしまうので、しょうがないので値を変えたらリストを作り直す（重たいよね）
				if (_msg.MessageData.ContainsKey("equipments"))
					EquipmentSequenceDropdownInit();

				// Completion is shown once the outstanding count reaches zero; extra OK replies
				// drive it negative and still pass this check.
				if (sendNum <= 0)
				{

					// 通信の完了
					LoadingManager.Instance.HideLoading();

					PopupManager.Instance.AddImmediately( () => {
						SoundPlayer.Instance.PlayVoice("107002_join");
						return MessageBox.Show("更新完了\nPacketType:" + _key, (sender, result) =>
						{
							CheckPopup(result);
						}, MessageBoxConst.MsgBoxButton.OK_CANCEL).gameObject;
					});
					if (!PopupManager.Instance.isShowing)
						PopupManager.Instance.CheckContents();
				}
			}

			// Packet 100003 additionally triggers CheckUnlockFeature after the models are updated.
			if (_msg.PacketType == 100003)
			{
				CheckUnlockFeature();
			}

			return PacketResult.SUCCESS;
		}


		[PacketDispatch(2302)]
		public PacketResult ReceiveProgress(IMessage _msg)
		{
			// Only OK replies count down; a failure returns POPUP_FAILURE and leaves the counter
			// unchanged.
			if (_msg.IsStateOK)
			{
				tutorialCallbackCount--;
				if (tutorialCallbackCount <= 0)
				{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.START);
				}
				return PacketResult.SUCCESS;
			}
			return PacketResult.POPUP_FAILURE;
		}

		/// <summary>
		/// OK continues through the popup queue; any other button reinitializes PopupManager.
		/// </summary>
		private void CheckPopup(MessageBoxConst.MsgBoxResult result)
		{
			if (result == MessageBoxConst.MsgBoxResult.OK)
			{
				PopupManager.Instance.CheckContents();
			}
			else
			{
				PopupManager.Instance.Initialize();
			}
		}

		/// <summary>
		/// Sends three updates per character id in the debug list; each send resets sendNum to 1,
		/// so each OK reply can queue its own completion popup.
		/// </summary>
		public void OnSaikyo()
		{
			foreach (int _charaId in debugCharacterList.GetAllCharacterID())
			{
				OnSendPacket(100013, new Dictionary<string, object>()
				{
					{"id",_charaId},
					{"num",55},
				});
				OnSendPacket(100015, new Dictionary<string, object>()
				{
					{"id",_charaId},
					{"num",12},
				});
				OnSendPacket(100016, new Dictionary<string, object>()
				{
					{"id",_charaId},
					{"num",5},
				});
			}

		}


		public void OnAllEnhanceEquipment()
		{
			StartCoroutine(OnAllEnhanceEquipmentCoroutine());
		}


		/// <summary>
		/// For each owned equipment instance, sends star, level and skill-level updates from the
		/// three input fields, checking each field just before its send. The loop stops at the
		/// first empty field, so earlier packets for that item are already sent.
		/// </summary>
		IEnumerator OnAllEnhanceEquipmentCoroutine()
		{
			int _waitCount = 0;
			foreach (KeyValuePair<long, Equipment> pair in GameManager.Instance.equipmentHolder.Gets())
			{
				Equipment _eq = pair.Value;

				if (string.IsNullOrEmpty(equipmentStar.text))
				{
					MessageBox.Show("星数変更に数字を入力してください", "エラー", (sender, result) =>
					{
						//決定時の処理
						return;
					}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
					break;
				}

				OnSendPacket(100023, new Dictionary<string, object>()
					{
						{"id",_eq.id},
						{"num",equipmentStar.text.ToInt()},
					});

				if (string.IsNullOrEmpty(equipmentLevel.text))
				{
					MessageBox.Show("レベル変更に数字を入力してください", "エラー", (sender, result) =>
					{
						//決定時の処理
						return;
					}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
					break;
				}

				OnSendPacket(100021, new Dictionary<string, object>()
					{
						{"id",_eq.id},
						{"num",equipmentLevel.text.ToInt()},
					});


				if (string.IsNullOrEmpty(equipmentSkillLevel.text))
                {
					MessageBox.Show("スキルレベル変更に数字を入力してください", "エラー", (sender, result) =>
					{
						//決定時の処理
						return;
					}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
					break;
				}

				OnSendPacket(100024, new Dictionary<string, object>()
					{
						{"id",_eq.id},
						{"num",equipmentSkillLevel.text.ToInt()},
					});

				_waitCount++;

				// Yields a frame after every fifth item, e.g. after items 5, 10 and 15, to spread
				// the sends over frames.
				if (_waitCount % 5 == 0)
					yield return null;
			}
			MessageBox.Show("更新完了", string.Empty, (sender, result) =>
			{
				//決定時の処理
				return;
			}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
		}
		public void OnSellAllEquipments()
		{
			StartCoroutine(OnSellAllEquipmentsCoroutine());
		}

		IEnumerator OnSellAllEquipmentsCoroutine()
		{
			// 売却対象判定
			var equipmentIds = new List<long>();
			foreach (var equipmentKV in GameManager.Instance.equipmentHolder.Gets())
			{
				var equipment = equipmentKV.Value;

				// お気に入り解除/装備中は破棄不可
				if (equipment.favorite
					|| equipment.equippedCharacterId != 0
					|| equipment.skinEquippedCharacterId != 0
					|| equipment.materialType == 5)
				{
					continue;
				}
				equipmentIds.Add(equipment.id);
			}

			// 売却対象が存在しない場合は抜ける
			if (equipmentIds.Count == 0)
			{
				MessageBox.Show("売却可能な装備がありませんでした", string.Empty, (sender, result) =>
				{
					// 決定時の処理
					return;
				}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
				yield break;
			}

			// 売却リクエスト
			var requester = new EquipmentRequester();
			LoadingManager.Instance.ShowLoading();
			List<long> selectIds = new List<long>();
			while (equipmentIds.Count > 0)
			{
				selectIds.Clear();
				// Both i-- and i++ run each pass, so the index stays at 0: each pass takes the
				// head of the list and removes it, until 20 ids are taken or the list is empty.
				for (int i=0;i< 20 && i < equipmentIds.Count && selectIds.Count < 20; i--, i++)
				{
					selectIds.Add(equipmentIds[i]);
					equipmentIds.RemoveAt(i);
				}

				requester.SellEquipments(selectIds);
				// Each batch of up to 20 waits for its reply before the next is sent, and stops on
				// the first non-1 state.
				while (requester.waiting) { yield return null; }
				if (requester.state != 1) break;
			}
			if (requester.state == 1)
			{
				MessageBox.Show("売却可能な装備をすべて売却しました", string.Empty, (sender, result) =>
				{
					//決定時の処理
					return;
				}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
			}
			else
			{
				MessageBox.Show("売却に失敗しました", "エラー", (sender, result) =>
				{
					//決定時の処理
					return;
				}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
			}

			// The sequence dropdown is rebuilt because sold items no longer exist.
			EquipmentSequenceDropdownInit();

			LoadingManager.Instance.HideLoading();
		}

		public void OnEquipmentLimitMax()
		{
			StartCoroutine(OnEquipmentLimitMaxCoroutine());
		}

		IEnumerator OnEquipmentLimitMaxCoroutine()
		{
			LoadingManager.Instance.ShowLoading();
			// Sends 100007 with MANA_LIMIT as num, then waits half a second before the capacity
			// requests.
			OnSendPacket(100007, new Dictionary<string, object>()
			{
				{"num",GameManager.Instance.master.CommonMaster.Data.MANA_LIMIT},
			});
			yield return new WaitForSeconds(0.5f);
			var requester = new EquipmentRequester();
			// Starts above zero only so the loop body runs; the real remaining count comes from
			// each capacity-info reply.
			int extendNum = 5;
			// Repeats query-then-extend until the server reports zero remaining extensions or an
			// extension fails.
			while (extendNum > 0)
			{
				requester.GetCapacityExtendInfo();
				while (requester.waiting) { yield return null; }
				extendNum = requester.capacityExtendInfo["num"];
				if (extendNum > 0)
				{
					requester.CapacityExtend();
					while (requester.waiting) { yield return null; }
					if (requester.state != 1) break;
				}
			}
			if (requester.state == 1)
			{
				MessageBox.Show("装備所持上限を拡張しました", string.Empty, (sender, result) =>
				{
					//決定時の処理
					return;
				}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
			}
			else
			{
				MessageBox.Show("拡張に失敗しました", "エラー", (sender, result) =>
				{
					//決定時の処理
					return;
				}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
			}

			LoadingManager.Instance.HideLoading();
		}

		public void OnRemoveEquipmentAllCharacter()
		{
			// Passes true to the holder's Gets and copies its values into a list, so the coroutine
			// iterates a fixed snapshot.
			Dictionary<int, Character> _dic         = GameManager.Instance.charactersHolder.Gets(true);
			List<Character>            _characters  = new List<Character>(_dic.Values);

			StartCoroutine(RemoveEquipmentCoroutine(_characters));

		}

		public void OnRemoveEquipment()
		{
			// Uses the character id typed or picked into the input field; an unknown id leaves
			// character null and shows an error.
			Character character = GameManager.Instance.charactersHolder.Get(selectedCharacterIdText.text.ToInt());
			if (character == null)
			{
				MessageBox.Show("キャラが選択されていません", "エラー", (sender, result) =>
				{
					//決定時の処理
					return;
				}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
				return;
			}

			List<Character> _characters = new List<Character>(); ;
			_characters.Add(character);

			StartCoroutine(RemoveEquipmentCoroutine(_characters));
		}

		/// <summary>
		/// Unequips every gear and accessory of each character one request at a time, waiting on
		/// the waiting flag that ReceiveUnEquipEquipment clears. The local list shadows the field
		/// of the same name, which stays untouched.
		/// </summary>
		IEnumerator RemoveEquipmentCoroutine(List<Character> _characters)
		{
			LoadingManager.Instance.ShowLoading();

			for (int i = 0; i < _characters.Count; i++)
			{
				Character character = _characters[i];

				List<Equipment> equipments = character.GetsGear();
				equipments.AddRange(character.GetsAccessory());

				for (int j = 0; j < equipments.Count; j++)
				{
					// Empty slots come back as null entries and are skipped.
					if (equipments[j] != null)
					{
						RemoveEquipment(character.characterId, equipments[j]);

						while (waiting)
						{
							yield return null;
						}

					}
				}
			}
			MessageBox.Show("装備を外しました", string.Empty, (sender, result) =>
			{
				//決定時の処理
				return;
			}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
			LoadingManager.Instance.HideLoading();
		}

		public void OnRecommendEquipmentByPhysical()
		{
			StartCoroutine(RecommendEquipmentCoroutine(OrderField.PHYSICAL_ATTACK));
		}

		public void OnRecommendEquipmentByMasical()
		{
			StartCoroutine(RecommendEquipmentCoroutine(OrderField.MAGICAL_ATTACK));
		}

		/// <summary>
		/// Fills a character's empty gear and accessory slots with owned, unequipped items,
		/// choosing the highest physical or magical attack first.
		/// </summary>
		IEnumerator RecommendEquipmentCoroutine(OrderField _order)
		{

			Character character = GameManager.Instance.charactersHolder.Get(selectedCharacterIdText.text.ToInt());

			if (character == null)
			{
				MessageBox.Show("キャラが選択されていません", "エラー", (sender, result) =>
				{
					// 決定時の処理
					return;
				}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
				yield break;
			}

			LoadingManager.Instance.ShowLoading();

			var list = new List<Equipment>(GameManager.Instance.equipmentHolder.Gets().Values);
			int gearSlot     = 0;
			int accessorySlot = 0;
			int slotLimit    = 0;
			// Counts grade thresholds up to the character's grade, so with thresholds 1, 3, 5 and
			// grade 4 the loop stops at 5 and slotLimit is 2. This assumes the keys iterate in
			// ascending order.
			foreach (KeyValuePair<int, CharacterConst.GradeBorderColor> pair in CharacterConst.GRADE_TO_BORDER_COLOR)
			{
				int grade = pair.Key;
				if (character.grade < grade)
					break;

				slotLimit++;
			}

			if (0 < list.Count)
			{
				if (_order == OrderField.PHYSICAL_ATTACK)
				{
					list = OrderByPhysicalAttackDesc(list);
				}
				else if(_order == OrderField.MAGICAL_ATTACK)
				{
					list = OrderByMagicalAttackDesc(list);
				}

				for (int i = 0; i < list.Count; i++)
				{
					// 全ての枠に装備できた場合は終了
					if (slotLimit <= gearSlot && slotLimit <= accessorySlot)
					{
						break;
					}

					Equipment equipment = list[i];
					// 装備種別上限数を超える場合は装備の対象外
					if ((equipment.equipmentType == 1 && slotLimit <= gearSlot)
						|| (equipment.equipmentType == 2 && slotLimit <= accessorySlot))
					{
						continue;
					}

					// 装備可能可否判定
					if (equipment.equippedCharacterId != 0)
					{
						continue;
					}
					// Items equipped elsewhere or failing the equip check are skipped without
					// moving the search positions.
					Equipment.EquipableState equipableState = Equipment.ValidEquipableStatus(equipment, character);
					if (equipableState != Equipment.EquipableState.EQUIPABLE)
					{
						continue;
					}

					// 空いている枠判定
					// 装備対象が装備の場合は装備枠、アクセサリの場合はアクセサリ枠をチェック
					int slot = -1;
					if (equipment.equipmentType == 1)
					{
						for (int j = gearSlot; j < slotLimit; j++)
						{
							if (character.GetGear(j) == null)
							{
								slot = j;
								break;
							}
						}
					}
					else
					{
						for (int j = accessorySlot; j < slotLimit; j++)
						{
							if (character.GetAccessory(j) == null)
							{
								slot = j;
								break;
							}
						}
					}

					// 空いている枠が存在する場合は装備登録
					if (slot >= 0)
					{
						// 装備登録
						SetEquipment(character.characterId, equipment, slot);
						// Waits for the 302 reply; ReceiveSetEquipment sets state, and any value
						// other than 1 stops the loop.
						while (waiting)
						{
							yield return null;
						}
						if (state != 1)
						{
							break;
						}
					}

					// 判定用の開始位置調整
					if (equipment.equipmentType == 1)
					{
						// After placing at slot j the next search starts at j+1; finding no free
						// slot sets the position to slotLimit, which marks that type as full.
						gearSlot = slot >= 0 ? slot + 1 : slotLimit;
					}
					else
					{
						accessorySlot = slot >= 0 ? slot + 1 : slotLimit;
					}
				}
			}
			// If no item was ever set, state keeps its previous value, so the success message
			// depends on earlier runs.
			if (state == 1)
			{
				MessageBox.Show("装備しました", string.Empty, (sender, result) =>
				{
					//決定時の処理
					return;
				}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
			}
			else
			{
				MessageBox.Show("装備に失敗しました", string.Empty, (sender, result) =>
				{
					//決定時の処理
					return;
				}, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK);
			}

			LoadingManager.Instance.HideLoading();
		}

		/// <summary>
		/// 共通ソート処理
		/// </summary>
		/// <param name="_equipmentA"></param>
		/// <param name="_equipmentB"></param>
		/// <returns></returns>
		private int OrderByCommon(Equipment _equipmentA, Equipment _equipmentB)
		{
			// Orders by star, then master equipmentId, then instance id, all ascending; the long
			// id difference is cast to int.
			if (_equipmentA.star == _equipmentB.star)
			{
				if (_equipmentA.equipmentId == _equipmentB.equipmentId)
				{
					return (int)(_equipmentA.id - _equipmentB.id);
				}
				else
				{
					return _equipmentA.equipmentId - _equipmentB.equipmentId;
				}
			}
			else
			{
				return _equipmentA.star - _equipmentB.star;
			}
		}

		/// <summary>
		/// 物理攻撃力降順ソート
		/// </summary>
		/// <param name="_equipments"></param>
		/// <returns></returns>
		private List<Equipment> OrderByPhysicalAttackDesc(List<Equipment> _equipments)
		{
			_equipments.Sort(
				delegate (Equipment a, Equipment b) {
					// Descending by attack because the operands are b minus a; ties call
					// OrderByCommon(b, a), making star, equipmentId and id descending too.
					int _ret = (int)b.parameter.physicalAttack - (int)a.parameter.physicalAttack;
					if (_ret == 0)
					{
						_ret = OrderByCommon(b, a);
					}
					return _ret;
				}
			);
			// The list is sorted in place; the returned reference is the same list.
			return _equipments;
		}

		/// <summary>
		/// 魔法力降順ソート
		/// </summary>
		/// <param name="_equipments"></param>
		/// <returns></returns>
		private List<Equipment> OrderByMagicalAttackDesc(List<Equipment> _equipments)
		{
			_equipments.Sort(
				delegate (Equipment a, Equipment b) {
					// Same descending scheme as the physical sort, keyed on magicAttack.
					int _ret = (int)b.parameter.magicAttack - (int)a.parameter.magicAttack;
					if (_ret == 0)
					{
						_ret = OrderByCommon(b, a);
					}
					return _ret;
				}
			);
			return _equipments;
		}

		private void RemoveEquipment(int _characterId, Equipment _equipment)
		{
			// Must be set before sending so RemoveEquipmentCoroutine's wait loop sees it even if
			// the reply arrives quickly.
			waiting = true;
			OnSendPacket(307, new Dictionary<string, object>()
			{
				{"character_id", _characterId},
				{"sequence_id", _equipment.id},
				{"equipment_id", _equipment.equipmentId},
			});
		}

		[PacketDispatch(307)]
		public PacketResult ReceiveUnEquipEquipment(IMessage _msg)
		{
			// Clears the flag on any reply, failures included, so the coroutine never waits on a
			// failed unequip.
			waiting = false;
			return PacketResult.SUCCESS;
		}

		private void SetEquipment(int _characterId, Equipment _equipment, int _index)
		{
			waiting = true;
			// Reset to 1 so that only a failing reply from this request changes the result the
			// coroutine checks.
			state = 1;
			// The server slot number is one-based: slot index 0 is sent as sort 1.
			OnSendPacket(302, new Dictionary<string, object>()
			{
				{"character_id", _characterId},
				{"sequence_id", _equipment.id},
				{"equipment_id", _equipment.equipmentId},
				{"sort", _index+1},
				{"type", _equipment.equipmentType},
			});
		}

		[PacketDispatch(302)]
		public PacketResult ReceiveSetEquipment(IMessage _msg)
		{
			waiting = false;
			// Any reply clears the wait, and its StateCode becomes the success check read by
			// RecommendEquipmentCoroutine.
			state = _msg.StateCode;
			return PacketResult.SUCCESS;
		}
	}

}
