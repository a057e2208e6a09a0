/*
 * Plays quest-specific story scenes during a battle. Init loads the quest's localized story JSON
 * into a map from event id to story entries, records every character id it mentions and requests
 * those characters' icon assets. Battle events (boss HP thresholds, tutorial, wave init/start/end)
 * move the entries for their id into a FIFO queue and drop that id from the map. Run, called by
 * the scheduler, passes one queued story at a time to listeners, and the next waits until the
 * listener invokes the completion callback. Init must run first, because every later method reads
 * model, notify and storyMaster.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Saga
{
	public class BattleStoryController
		: IScheduler
		, IDisposable
		, BattleModel.IBattleStateListener
		, NotifyHandler.INotifyListener
	{
		// 通知インターフェース
		public interface IBattleStoryListener : NotifyHandler.INotifyListener
		{
			/// <summary>
			/// _star receives the entry's displayLevel and _isPlayer is true when place is 1; the
			/// next story cannot start until _callback is invoked.
			/// </summary>
			void NotifyShowStory(int _characterId, int _star, string _story, bool _isPlayer, Action _callback);
			/// <summary>
			/// Reports how many stories are still queued; it is sent after each enqueue and after
			/// each completion.
			/// </summary>
			void NotifyStroyCount(int _count);
		}
		
		const string PLAYER_NAME_TAG = "<name>";
		BattleModel model = null;
		
		public NotifyHandler notify { get; private set; }
		
		// イベント用プロパティ
		Dictionary<int, List<StoryParam>> storyMaster = null;
				
		/// <summary>
		/// ストーリー再生キュー
		/// </summary>
		Queue<StoryParam> playStorys = new Queue<StoryParam>();
		/// <summary>
		/// True from the moment a story is dequeued until OnStoryComplete runs, so at most one
		/// story is shown at a time.
		/// </summary>
		bool isPlay = false;
		/// <summary>
		/// Holds each distinct character id across all entries, in first-seen order, so the asset
		/// request below never adds a duplicate key.
		/// </summary>
		public List<int> characterIds = new List<int>();
		
		// 再生クラス
		class StoryParam
		{
			public int characterId = 0;
			public int place = 0;
			public string text = "";
			public int displayLevel = 1;		//初期は買っている表情を表示
			
			public StoryParam(int _characterId, int _place, string _text)
			{
				this.characterId = _characterId;
				this.place = _place;
				this.text = _text;
			}
		}
		
		#region Init
		/// <summary>
		/// Returns false when no story file exists for the quest; notify is still created in that
		/// case.
		/// </summary>
		public bool Init(BattleModel _model)
		{
			model = _model;
			notify = new NotifyHandler();
			
			//BattleStotyController に各タイミングのストーリーが登録されている。
			SimpleJSON.JSONNode masterData = GetStoryMaster(model.QuestId);
			if(masterData == null) return false;
			
			storyMaster = new Dictionary<int, List<StoryParam>>();
			
			SimpleJSON.JSONClass masterObject = masterData.AsObject;
			
			// Each top-level key is an event id converted with ToInt; two keys that convert to the
			// same number make Dictionary.Add throw.
			foreach (string key in masterObject.GetKeys())
			{
				List<StoryParam> storyList = new List<StoryParam>();
				SimpleJSON.JSONNode node = masterData[key];
				// A node with "characterId" is the old single-scene format; CreateStoryParam
				// reads "character_id", so the stored id is taken from "characterId" here.
				if(node.ContainsKey("characterId")){
					// 旧仕様
					StoryParam oldParam = CreateStoryParam(node);
					int characterId = node["characterId"].AsInt;
					oldParam.characterId = characterId;
					storyList.Add(oldParam);
					if(!characterIds.Contains(characterId)){
						characterIds.Add(characterId);
					}
				} else {
					// 新仕様
					SimpleJSON.JSONArray storyObjectList = node.AsArray;
					
					// In the array format each element carries its own character_id, so one event
					// can show several characters.
					for(var i = 0; i < storyObjectList.Count; ++i){
						SimpleJSON.JSONNode story = storyObjectList[i];
						storyList.Add(CreateStoryParam(story));
						int characterId = story["character_id"].AsInt;
						if(!characterIds.Contains(characterId)){
							characterIds.Add(characterId);
						}
					}
				}
				
				storyMaster.Add(key.ToInt(), storyList);
			}
			#region ロードする
			// 必要なキャラのアセットロード
			Dictionary<string, AssetType> assets = new Dictionary<string, AssetType>();
			// For character 12 this requests img_character_story_12_1_base and
			// img_character_story_12_1_mask; the variant is fixed at 1.
			for(int i = 0; i < characterIds.Count; i++){
			    string baseAssetName = string.Format("Additional/Characters/IconStory/img_character_story_{0}_{1}_base", characterIds[i], 1);
			    string maskAssetName = string.Format("Additional/Characters/IconStory/img_character_story_{0}_{1}_mask", characterIds[i], 1);

			    assets.Add(baseAssetName, AssetType.COMMON);
			    assets.Add(maskAssetName, AssetType.COMMON);
			}
			Singleton<ResourceManager>.Instance.GetAssetBundle( 
				assets, 
				false,
				null,
				false
			);
			#endregion
			return true;
		}
		
		StoryParam CreateStoryParam(SimpleJSON.JSONNode dic)
		{
			int characterId = dic["character_id"].AsInt;
			int place = dic["place"].AsInt;
			string storyText = (string)dic["text"];
			// Swaps every name tag for the current player's name, so text is personalised once, at
			// load time.
			if(!StringCommon.IsNullOrEmpty(storyText)) storyText = storyText.Replace(PLAYER_NAME_TAG, GameManager.GetPlayer().name);
			return new StoryParam(characterId, place, storyText);
		}
		#endregion
		
		public void Dispose()
		{
			notify.Dispose();
			notify = null;
		}
		
		public void Run()
		{
			// While the UI pause is active, queued stories wait and resume on a later Run.
			if(model.IsCurrentPause(Actor.PauseLevel.UI_PAUSE)) return;			
			ShowStory();
		}
		
		// バトル中ストーリー表示
		void ShowStory()
		{
			// Nothing happens when the queue is empty, a story is already showing, or Dispose has
			// cleared notify.
			if(0 >= playStorys.Count) return;
			if(isPlay) return;
			if(notify == null) return;
			StoryParam param = playStorys.Dequeue();
			isPlay = true;
			notify.Notify<IBattleStoryListener>((_listener)=>{_listener.NotifyShowStory(param.characterId, param.displayLevel, param.text, param.place == 1, OnStoryComplete);});
		}
		
		void OnStoryComplete()
		{
			if(notify == null) return;
			// Clearing the flag does not show the next story immediately; the next Run or wave
			// notification picks it up.
			isPlay = false;
			notify.Notify<IBattleStoryListener>((_listener)=>{_listener.NotifyStroyCount(playStorys.Count);});
		}
		
		void AddStoryData(int key)
		{
			// Id 0 is ignored even if it appears in the master.
			if(key == 0) return;
			if(!storyMaster.ContainsKey(key)) return;
			//指定ストーリーが存在する場合、キューに積み込む
			List<StoryParam> stories = storyMaster[key];
			if(stories != null && 0 < stories.Count){
				foreach(StoryParam story in stories){
					playStorys.Enqueue(story);
				}
			}
			// The id is removed even when its list is empty, so each event queues its stories at
			// most once after Init.
			storyMaster.Remove(key);
			notify.Notify<IBattleStoryListener>((_listener)=>{_listener.NotifyStroyCount(playStorys.Count);});
		}
		
		// Boss_HP75
		[GlobalNotification]
		public void GlobalNotifyBossHp75()
		{
			AddStoryData((int)BattleModel.EventStoryType.BOSS_HP_75);
		}		
		// Boss_HP50
		[GlobalNotification]
		public void GlobalNotifyBossHp50()
		{
			AddStoryData((int)BattleModel.EventStoryType.BOSS_HP_50);
		}		
		// Boss_HP25
		[GlobalNotification]
		public void GlobalNotifyBossHp25()
		{
			AddStoryData((int)BattleModel.EventStoryType.BOSS_HP_25);
		}		
		// Boss_HP0
		[GlobalNotification]
		public void GlobalNotifyBossHp0()
		{
			AddStoryData((int)BattleModel.EventStoryType.BOSS_HP_0);
		}	
		
		// チュートリアルの告知
		public void GlobalNotifyTutorial()
		{
			AddStoryData((int)BattleModel.EventStoryType.TUTORIAL);
		}	
		
		// ウェーブ告知
		public void NotifyWaveInit(){
			//初期ストーリーは設定クエストにて設定されている場合のみ。
			int eventPoint = -1;
			// Wave 1, or any count other than 2 or 3, has no init event, so eventPoint stays -1
			// and nothing is queued.
			switch(model.waveCount)
			{
				case 2:	eventPoint = (int)BattleModel.EventStoryType.WAVE_TWO_INIT;	break;
				case 3:	eventPoint = (int)BattleModel.EventStoryType.WAVE_THREE_INIT;	break;
			}
			if(eventPoint != -1){
				AddStoryData(eventPoint);
				// Shows at once instead of waiting for Run; this call skips the UI pause check but
				// still respects isPlay.
				ShowStory();
			}
		}
		
		// ウェーブ告知
		public void NotifyWaveStart()
		{
			// Any wave count other than 2 or 3 uses the wave-one id.
			int eventPoint = (int)BattleModel.EventStoryType.WAVE_ONE_START;
			switch(model.waveCount)
			{
				case 2:	eventPoint = (int)BattleModel.EventStoryType.WAVE_TWO_START;	break;
				case 3:	eventPoint = (int)BattleModel.EventStoryType.WAVE_THREE_START;	break;
			}
			AddStoryData(eventPoint);
			ShowStory();
		}
		
		// ウェーブ告知終了
		public void NotifyWaveEnd()
		{
			int eventPoint = (int)BattleModel.EventStoryType.WAVE_ONE_END;
			switch(model.waveCount)
			{
				case 2:	eventPoint = (int)BattleModel.EventStoryType.WAVE_TWO_END;	break;
				case 3:	eventPoint = (int)BattleModel.EventStoryType.WAVE_THREE_END;	break;
			}
			AddStoryData(eventPoint);
			ShowStory();
		}
		
		#region Master
		//ストーリー用にマスタは全部解析する
		public SimpleJSON.JSONNode GetStoryMaster(int _id)
		{
			string name = "battleStory_" + _id;
			string localeCode = I18n.Instance.localeCode; 
			// For quest 1001 with locale "en" the path is "Localized/en/Story/battleStory_1001".
			string path = "Localized/" + localeCode + "/Story/" + name;
			
			if (Singleton<ResourceManager>.Instance.IsExist(path))
			{
				var textAsset = Singleton<ResourceManager>.Instance.Fetch<TextAsset>(path);
				
				// Returns null when the fetch fails; otherwise the parsed root node is returned
				// without validation.
				if(textAsset == null) return null;
				SimpleJSON.JSONNode masterObject = SimpleJSON.JSON.Parse(textAsset.text);		
				return masterObject;
			}
			
			return null;
		}
		#endregion
	}
}
