/*
 * Runs a local quest battle for debugging with no server exchange. BattleStart starts a coroutine
 * that waits two seconds, hides the chat and builds the party from QuestBattleParameter. The
 * coroutine then feeds the quest's battle data with fixed rewards into the model and sets
 * readyForStart. BattleEnd reuses the same party list, and BackScene returns to the home scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	public class BattleDebugController : QuestBattleController, IScheduler, IDisposable, BattleUIView.IUIViewListener, NotifyHandler.INotifyListener
	{
		/// <summary>
		/// Player id and character id for each non-zero slot of QuestBattleParameter.party. Init
		/// fills it and BattleEnd reads it again.
		/// </summary>
		private List<Dictionary<string, int>> playerPartyList;

		//******************************************************表示制御
		/*****
		 * バトル開始
		 * 
		 * @param	_params		パラメータ(任意)
		 */
		public override void BattleStart(Dictionary<string, object> _params)
		{
			StartCoroutine(Init(_params));
		}

		private IEnumerator Init(Dictionary<string, object> parameter)
		{
			yield return new WaitForSeconds(2.0f);

			GameObject chat = GameObject.Find("UIChatRoot");
			if(chat != null) chat.SetActive(false);

			this.playerPartyList = new List<Dictionary<string, int>>();
			int[] pList = SingletonBehaviour<QuestBattleParameter>.Instance.party;
			int playerId = GameManager.GetPlayer().playerId;
			for(int i = 0; i < pList.Length; i++)
			{
				// A zero marks an empty slot and is skipped.
				if(pList[i] == 0)continue;
				this.playerPartyList.Add(new Dictionary<string, int>()
				{
					{ "playerId", playerId },
					{ "characterId", pList[i] }
				});
			}

			// Yields a single frame when the character holder is not initialized yet, then looks
			// up each party character.
			if(!GameManager.Instance.charactersHolder.IsInitialized())yield return null;

			var characterList = new List<Character>();
			foreach(var partyInfo in this.playerPartyList)
			{
				Character character = GameManager.Instance.charactersHolder.Get ( partyInfo["characterId"] );
				characterList.Add(character);
			}

			Dictionary<string, object> battleData = new Dictionary<string, object>()
			{
				{ "questId", SingletonBehaviour<QuestBattleParameter>.Instance.questId },
				{ "battleData", Singleton<Quest>.Instance.GetBattleData() },
				{ "party", characterList },
				{ "battleId", -2 },
				{ "rewardMana", 10000 },
				{ "isResultStar", true },
				{ "isAutoEnable", true },
				{ "rewardExpPlayer", 200 },
				{ "rewardExpCharacter", 3 },
				{ "rewardItems", null }
			};

			this.model.InitBattle(battleData);
			this.readyForStart = true;
		}

		/*****
		 * バトル終了
		 * 
		 * @param	_params		パラメータ(任意)
		 */
		public override void BattleEnd(Dictionary<string, object> _params = null)
		{
			// Records each party character's parameters for the level-up view before the result is
			// shown.
			foreach ( var partyInfo in this.playerPartyList )
			{
				Character character = GameManager.Instance.charactersHolder.Get ( partyInfo["characterId"] );
				LevelUpCharacterUIView.AddCharactersParamBeforeResult( character );
			}
		}

		/*****
		 * ウエーブ終了
		 * 
		 * @param	_params		パラメータ(任意)
		 */
		public override void WaveEnd(Dictionary<string, object> _params = null)
		{
			
		}

		/*****
		 * バトル結果終了
		 * 
		 * @param	_params		パラメータ(任意)
		 */
		public override void BattleResultEnd(Dictionary<string, object> _params)
		{
		}

		/*****
		 * ホーム画面へ戻る
		 * 
		 */
		public override void BackScene()
		{
			SceneManager.Instance.LoadScene(SceneManager.SceneId.HOME);
		}
	}
}
