/*
 * Runs a configurable test battle with no server exchange. BattleStart starts a coroutine that
 * waits two seconds, hides the chat, then takes the party, the enemy waves and the config from its
 * parameters. When those are absent, it falls back to QuestBattleParameter and the quest's battle
 * data. The config also sets per-wave times and burst automation, and initialize uses it for the
 * game speed. Each wave start adds starting ultimate points to both sides, and BackScene stores a
 * flag for the test battle scene before going back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	public class BattleTestController : QuestBattleController, IScheduler, IDisposable, BattleUIView.IUIViewListener, NotifyHandler.INotifyListener
	{
		private List<Character> playerList = new List<Character>();
		private List<List<Enemy>> enemyLists = new List<List<Enemy>>();
		/// <summary>
		/// Config values keyed by TestBattleConfigPopup.ConfigType names, filled from the "config"
		/// parameter in Init.
		/// </summary>
		private Dictionary<string, object> configDatas = new Dictionary<string, object>();

		public override void initialize()
		{
			base.initialize();

			if(this.configDatas.ContainsKey(TestBattleConfigPopup.ConfigType.GAME_SPEED.ToString()))
			{
				int spped = this.configDatas[TestBattleConfigPopup.ConfigType.GAME_SPEED.ToString()].ToInt();
				// Only a positive speed changes Time.timeScale; for example, 2 makes game time run
				// twice as fast, while 0 or less keeps the current scale.
				if(spped > 0)
				{
					Time.timeScale = spped;
				}
			}
		}

		public override void InitBattleWaveStart()
		{
			base.InitBattleWaveStart();

			// Battle id 1 is used here rather than the model's BattleId, and both sides get the
			// same amount.
			int startUltimatePoint = CalculateBattle.UltimateburstStartPoint ( 1 ); // バーストスタートポイント
			this.model.AddUltimatePoint( startUltimatePoint );
			this.model.AddUltimatePointEnemy( startUltimatePoint );
			this.ultimateburstController.AddSkillData ( CharacterConst.PartyType.ENEMY );
		}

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
			
			if(!GameManager.Instance.charactersHolder.IsInitialized())yield return null;

			// Without "characterIds", each slot of QuestBattleParameter.party is looked up, zero
			// slots included. Otherwise the given list replaces playerList.
			if (!parameter.ContainsKey("characterIds")) {
				int[] pList = SingletonBehaviour<QuestBattleParameter>.Instance.party;
				for (int i = 0; i < pList.Length; i++)
				{
					Character character = GameManager.Instance.charactersHolder.Get (pList[i]);
					this.playerList.Add(character);
				}
			}  
			else { 
				playerList = (List<Character>)parameter["characterIds"];           
			}

            if (parameter.ContainsKey("enemies")) { 
                enemyLists = (List<List<Enemy>>)parameter["enemies"];
            }

			if (parameter.ContainsKey("config")) { 
				configDatas = (Dictionary<string, object>)parameter["config"];
			}

			Dictionary<string, object> battleData = new Dictionary<string, object>()
			{
				{ "questId", SingletonBehaviour<QuestBattleParameter>.Instance.questId },
				{ "battleData", GenerateBattleData() },
				{ "party", this.playerList },
				{ "battleId", -2 },
                { "rewardMana", 0 },
				{ "isResultStar", true },
				{ "isAutoEnable", true },
                { "rewardExpPlayer", 0 },
                { "rewardExpCharacter", 0 },
				{ "rewardItems", null },
				
			};

			// Each WAVE_TIME_n entry that is present becomes a "wave1Time" to "wave3Time" entry;
			// for example, WAVE_TIME_2 = 90 adds "wave2Time" = 90.
			TestBattleConfigPopup.ConfigType[] waveTimeTypes = { TestBattleConfigPopup.ConfigType.WAVE_TIME_1, TestBattleConfigPopup.ConfigType.WAVE_TIME_2, TestBattleConfigPopup.ConfigType.WAVE_TIME_3 };
			for (int i = 0; i < waveTimeTypes.Length; i++)
			{
				if (configDatas.ContainsKey(waveTimeTypes[i].ToString()))
				{
					battleData.Add("wave" + (i + 1) + "Time", configDatas[waveTimeTypes[i].ToString()].ToInt());
				}
			}

			this.model.InitBattle(battleData);

			// The burst flags are applied after InitBattle. Without a config entry, the model's
			// flag is left as it is.
			if(this.configDatas.ContainsKey(TestBattleConfigPopup.ConfigType.ENEMY_BURST.ToString()))
			{
				this.model.isAutoEnemyBurst = System.Convert.ToBoolean(this.configDatas[TestBattleConfigPopup.ConfigType.ENEMY_BURST.ToString()]);
			}
			if(this.configDatas.ContainsKey(TestBattleConfigPopup.ConfigType.PLAYER_BURST.ToString()))
			{
				this.model.isAutoPlayerBurst = System.Convert.ToBoolean(this.configDatas[TestBattleConfigPopup.ConfigType.PLAYER_BURST.ToString()]);
			}
			
			this.readyForStart = true;
			
		}

		/// <summary>
		/// With no enemy lists, the quest's own battle data is used. Otherwise each list becomes a
		/// numbered wave, so two lists give "wave1" and "wave2", plus "stageId" when configured and
		/// battleMode set to BATTLE_ID_DEBUG.
		/// </summary>
		private Dictionary<string, object> GenerateBattleData()
		{
            if (enemyLists.Count < 1) {
                return Singleton<Quest>.Instance.GetBattleData();
            } else { 
			    Dictionary<string, object> data = new Dictionary<string, object> ();
                int waveNumber = 1;
                foreach(List<Enemy> waveEnemyList in this.enemyLists) {
                    data.Add("wave" + waveNumber, waveEnemyList);
                    waveNumber++;
                }
			    if (this.configDatas.ContainsKey(TestBattleConfigPopup.ConfigType.STAGE.ToString()))
			    {
			        data.Add("stageId", this.configDatas[TestBattleConfigPopup.ConfigType.STAGE.ToString()].ToInt());
			    }

                data.Add("battleMode", BattleConst.BATTLE_ID_DEBUG);
			return data;
            }
		}

		/*****
		 * バトル終了
		 * 
		 * @param	_params		パラメータ(任意)
		 */
		public override void BattleEnd(Dictionary<string, object> _params = null)
		{
			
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
		 * 前の画面へ戻る
		 * 
		 */
		public override void BackScene()
		{
			// Stores "is_load_history" = true as scene data for TEST_BATTLE, then goes back to the
			// previous scene.
			Dictionary<string, object> data = new Dictionary<string, object>()
			{
				{ "is_load_history", true }
			};
			SceneManager.Instance.StoreSceneData(SceneManager.SceneId.TEST_BATTLE, data);
			SceneManager.Instance.BackScene();
		}
	}
}
