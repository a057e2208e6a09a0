/*
 * Handles the plain quest battle case of the party process. Callers hand in the party with
 * SetCharacterList and, optionally, a mercenary with SetMercenary. StorePartyData packs them into
 * the battle parameters, registers them with Quest, loads QUEST_BATTLE and reports 1 to the
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga {

	public class QuestBattleParty : IPartyTypeProcess {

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

			var questBattleParam = new Dictionary<string, object>{
				{"battleId", 1},
				{"characterIds", this.characters},
				{"otherPlayer", this.otherPlayer},
				{"rentalSort", this.rentalSort},
			};

			// battleType 2 changes the battle id from 1 to 2, and any other value keeps 1.
			if(Quest.Instance.battleType == 2) {
				questBattleParam["battleId"] = 2;
			}

			Quest.Instance.SetBattleInitializeData(questBattleParam);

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
				// The list is copied, so later changes to the caller's list do not alter the
				// stored party. A null argument is ignored and the previous list kept.
				this.characters = new List<Character>(_characters);
			}
		}

		public void SetMercenary(OtherPlayer _otherPlayer, int _sort) {
			// A null player keeps any earlier mercenary, but the sort value is replaced on every
			// call.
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

		public void IconUpdate(CharacterIcon _icon) {}
	}
}
