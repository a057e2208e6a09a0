/*
 * Holds the party chosen to defend in the arena and saves it only when it differs from the stored
 * one. The constructor takes the stored character ids, and SetCharacterList copies the newly
 * chosen characters. StorePartyData compares the two in order and, on any difference, stores the
 * characters as ARENA scene data and invokes the callback with 1. Start hides the timer widgets
 * and relabels the start button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
	public class ArenaDefenceParty : IPartyTypeProcess
	{
		// キャラクターデータ
		private List<Character> characters;
		private List<int> defenceCharacterIds;

		// コンストラクタ
		public ArenaDefenceParty(Dictionary<string, object> _data)
		{
			if(_data == null){
				return;
			}

			// The indexer throws if "characterIds" is missing. A value that is not a List<int>
			// leaves the ids null, which StorePartyData counts as a change.
			this.defenceCharacterIds = _data["characterIds"] as List<int>;
		}

		// パーティ情報の保存
		public IEnumerator StorePartyData(System.Action<int> _callback)
		{
			// SetCharacterList must have been called with a non-null list first.
			if(this.characters == null){
				throw new Exception(I18n.Instance.t("error_character_info", "error"));
			}

			bool partyIsChanged = true;
			// The comparison is by position, so the same ids in another order count as a change.
			// For example, stored [3,5] against chosen [5,3] fails at index 0.
			if (this.defenceCharacterIds != null && this.characters.Count == this.defenceCharacterIds.Count)
			{
				partyIsChanged = false;

				int index = 0;
				foreach (var character in this.characters)
				{
					if (character.characterId != this.defenceCharacterIds[index])
					{
						partyIsChanged = true;
						break;
					}

					++index;
				}
			}

			// With no change, nothing is stored and the callback is never invoked.
			if (partyIsChanged == false)
			{
				yield break;
			}

			SceneManager.Instance.StoreSceneData(
				SceneManager.SceneId.ARENA,
				new Dictionary<string, object>() {
					{"characters",          this.characters}
			});

			_callback.Invoke(1);
			yield break;
		}
		
		// シーンを戻す
		public void BackScene()
		{
		}
		
		// 強制的にホームシーンに戻る
		public void ReturnHome()
		{
		}
		
		// 初期化開始時に呼ばれます
		public void Start(Transform _root)
		{
			_root.Find("ScrollUnitContainer/Title").gameObject.SetActive(false);
			_root.Find("PartyUnitArea/ReserveTime").gameObject.SetActive(false);
			_root.Find("PartyUnitArea/PresetLayoutReserveTime").gameObject.SetActive(false);
			
			// 発動するボタンのテキストを変更
			_root.Find("PartyUnitArea/StartButton/Text").GetComponent<I18nText>().text = I18n.Instance.t("ok");
		}
		
		// 更新
		public int Update()
		{
			return 0;
		}
		
		// キャラクターのセット
		public void SetCharacterList(List<Character> _characters)
		{
			if(_characters != null){
				// The list is copied, so later edits to the caller's list do not reach this party.
				// A null argument keeps the previous selection.
				this.characters = new List<Character>(_characters);
			}
		}
		
		// 助っ人情報を設定
		public void SetMercenary(OtherPlayer _otherPlayer, int _sort)
		{
		}
		
		// サーバー通信を受け取る
		public void ReceivePacket(IMessage _msg)
		{
		}
		
		// キャラクターの状態を取得(戦闘中や死亡時じゃないと実装できないから)
		public bool IsActiveIcon(PartyListUIView.CharacterListSimpleIcon _icon)
		{
			return true;
		}
		
		// アイコンの更新
		public void IconUpdate(CharacterIcon _icon)
		{

		}

	}
}
