/*
 * Tower variant of the party process. The constructor copies the event and tower ids, ally and
 * enemy point data and the previous floor list from the scene data. StorePartyData forwards them,
 * with the chosen party and mercenary, to QUEST_BATTLE. Defeated characters get a defeat mark on
 * their icons and are refused by IsActiveIcon, so they cannot be picked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga {

	public class TowerParty : IPartyTypeProcess {
		private int eventId = 0;


		/// <summary>
		/// 塔ID
		/// </summary>
		private int towerId = 0;

		/// <summary>
		/// 使用キャラクターリスト
		/// </summary>
		private List<Character> characters = null;

		/// <summary>
		/// レンタル相手のプレイヤー情報
		/// </summary>
		private OtherPlayer otherPlayer = null;

		/// <summary>
		/// 助っ人にした理由
		/// </summary>
		private int rentalSort = 0;

		/// <summary>
		/// キャラクターのポイント情報
		/// </summary>
		private Dictionary<string, CharacterBattleData> characterParams;

		/// <summary>
		/// 敵キャラクターのポイント情報
		/// </summary>
		private Dictionary<string, CharacterBattleData> enemyParams;

		/// <summary>
		/// 前回挑戦までのフロア
		/// </summary>
		private List<Tower.Floor> prevFloorList = new List<Tower.Floor> ();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="_data"></param>
		public TowerParty(Dictionary<string, object> _data) {
			// With null data the ids stay 0, both params dictionaries stay null and prevFloorList
			// keeps its empty list.
			if(_data == null) {
				return;
			}

			this.eventId = _data["event_id"].ToInt();
			this.towerId = _data["tower_id"].ToInt();
			// Direct casts throw InvalidCastException for a value of another type, and a missing
			// key throws KeyNotFoundException. A stored null for prev_floor_list replaces the
			// empty default with null.
			this.characterParams = (Dictionary<string, CharacterBattleData>) _data["character_params"];
			this.enemyParams = (Dictionary<string, CharacterBattleData>) _data["enemy_params"];
			this.prevFloorList = (List<Tower.Floor>)_data["prev_floor_list"];
		}

		/// <summary>
		/// パーティデータのキャッシュ
		/// </summary>
		public IEnumerator StorePartyData(System.Action<int> _callback) {
			// SetCharacterList must have been called with a non-null list first; otherwise this
			// throws with a localized message.
			if(this.characters == null) {
				throw new System.Exception(I18n.Instance.t("error_character_info", "error"));
			}

			Dictionary<string, object> param = new Dictionary<string, object>() {
				{"eventId", this.eventId}
				,{"towerId", this.towerId}
				,{"battleId", 7}
				,{"characterIds", this.characters}
                ,{"otherPlayer", this.otherPlayer}
				,{"rentalSort", this.rentalSort}
				,{"character_params", this.characterParams}
				,{"enemy_params", this.enemyParams}
				,{"prev_floor_list", this.prevFloorList}
			};

			SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, param);

			_callback(1);
			yield break;
		}

		/// <summary>
		/// 戻ったときの処理
		/// </summary>
		public void BackScene() {}

		/// <summary>
		/// ホーム遷移時の処理
		/// </summary>
		public void ReturnHome() {}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Start(Transform _root) {}

		/// <summary>
		/// アップデート処理
		/// </summary>
		public int Update() {
			return 0;
		}


		public void SetCharacterList(List<Character> _characters) {
			if(_characters != null) {
				// The list is copied and a null argument is ignored, keeping any previous party.
				this.characters = new List<Character>(_characters);
			}
		}

		public void SetMercenary(OtherPlayer _otherPlayer, int _sort) {
			if(_otherPlayer != null) {
				this.otherPlayer = _otherPlayer;
			}
			this.rentalSort = _sort;
		}

		public void ReceivePacket(IMessage _msg) {
		}

		public bool IsActiveIcon(PartyListUIView.CharacterListSimpleIcon _icon) {
			var character = _icon.GetCharacterData();
			// Only characters that are not defeated can be selected.
			return !character.IsDefeat;
		}

		public void IconUpdate(CharacterIcon _icon) {
			var addType = CharacterRawIcon.DefineParts.TOWER_ICON;
			// Flags combine: a defeated own character shows TOWER_ICON together with DEFEAT.
			if(_icon.character.IsDefeat) {
				addType |= CharacterRawIcon.DefineParts.DEFEAT;
			}
			// A character owned by another player gets PARTY_ICON alone, which drops both the
			// tower mark and the defeat mark set above.
			if(_icon.character.ownerPlayerId != GameManager.GetPlayer().playerId) {
				addType = CharacterRawIcon.DefineParts.PARTY_ICON;
			}
			_icon.SetImages(addType);
			_icon.SetActives(true, addType);
		}
	}
}
