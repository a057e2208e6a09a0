/*
 * Scenario quest variant of the party process. StorePartyData looks up the current quest's map
 * data from Quest's event, difficulty, chapter and quest ids to decide whether it is a large
 * quest. It then passes the party, the mercenary, the rental ids and the quest location to
 * QUEST_BATTLE and reports 1 to the callback. IconUpdate adds the event mark to every character
 * icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga {

	public class ScenarioQuestBattleParty : IPartyTypeProcess {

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
		/// パーティデータのキャッシュ
		/// </summary>
		public IEnumerator StorePartyData(System.Action<int> _callback) {
			// SetCharacterList must have been called with a non-null list first; otherwise this
			// throws with a localized message.
			if(this.characters == null) {
				throw new System.Exception(I18n.Instance.t("error_character_info", "error"));
			}

			bool isLargeQuest = false;

			// The chained lookups take for granted that a chapter map and quest information exist
			// for the current Quest state.
			var qmaps = GameManager.Instance.questMapHolder.GetScenarioQuestMaps(Quest.Instance.eventId.Value, Quest.Instance.difficulty.Value);
			var qmap = qmaps.Get(Quest.Instance.chapterId);
			var qInfo = qmap.GetQuestInformation(Quest.Instance.questId);
			// Example: symbolId 12 marks a large quest, while 9 does not.
			isLargeQuest = qInfo.symbolId >= 10;

			// event_id and difficulty go in as the Quest properties themselves, not their .Value
			// used in the lookup above.
			var questBattleParam = new Dictionary<string, object>{
				{"battleId", 20},
				{"characterIds", this.characters},
				{"otherPlayer", this.otherPlayer},
				{"rentalSort", this.rentalSort},
				{"rental_player_id", Quest.Instance.rentalPlayerId},
				{"rental_character_id", Quest.Instance.rentalCharacterId},
				{"questId", Quest.Instance.questId},
				{"chapter_id", Quest.Instance.chapterId},
				{"event_id", Quest.Instance.eventId},
				{"difficulty", Quest.Instance.difficulty},
				{"module_id", Quest.Instance.moduleId},
				{"isLargeQuest", isLargeQuest},
			};

			// battleType 2 changes the battle id from 20 to 21, and any other value keeps 20.
			if(Quest.Instance.battleType == 2) {
				questBattleParam["battleId"] = 21;
			}

			SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_BATTLE, questBattleParam);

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
			return true;
		}

		public void IconUpdate(CharacterIcon _icon) {
			// Every icon gets the event icon part for the current event id and is made visible,
			// with no per-character condition.
			var addType = CharacterRawIcon.DefineParts.EVENT_ICON;
			_icon.SetImages(addType, Quest.Instance.eventId.ToInt());
			_icon.SetActives(true, addType);
		}
	}
}
