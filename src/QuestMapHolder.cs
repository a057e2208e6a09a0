/*
 * Keeps the client-side quest map state for normal, character and scenario quests, and runs the
 * request and reply exchanges with the game server that fill it. Each Get or Load method sends one
 * packet, usually sets waiting to true and often stores a callback in a field. The handler marked
 * with the matching PacketDispatch constant then reads the reply and may update the cached
 * QuestMaps, invoke that stored callback or show an error box. Each callback lives in a single
 * field, so a second request of the same kind sent before the first reply replaces the earlier
 * callback. Initialize and Kill drop the cached maps to null, and the receive paths recreate them
 * lazily. The constructor registers this object's packet handler and Kill unregisters it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
  public class QuestMapHolder : IDataHolder<QuestMap, int>, GameManager.IStateChange
  {
    /// <summary>
    /// Normal quest maps, looked up by chapter id. Null until the first successful
    /// ReceivedQuestMaps reply creates it, and IsInitialized reports exactly that.
    /// </summary>
    private QuestMaps data;
    /// <summary>
    /// シナリオクエストの現在チャレンジしている難易度
    /// </summary>
    private int scenarioCurrentDifficulty;
    /// <summary>
    /// シナリオクエストのマップ初期表示専用のダイヤログが表示済か
    /// </summary>
    public bool IsScenarioQuestFirstView;
    /// <summary>
    /// Created by the first successful ReceivedLockedQuestDifficultyLevel and updated in place
    /// afterwards. ReceivedLockedQuestDetail needs it, and its Main, to show a locked quest.
    /// </summary>
    private LockedQuest lockedQuest;
    /// <summary>
    /// One QuestMaps per character id, filled by the callback built in GetCharacterQuestMapInfo.
    /// Initialize and Kill set it to null, and that callback recreates it on the next non-empty
    /// reply.
    /// </summary>
    private Dictionary<int, QuestMaps> characterQuestMaps = new Dictionary<int, QuestMaps> ();
    /// <summary>
    /// Scenario maps, one per event id and difficulty pair as matched by Find. Initialize,
    /// InitializeScenarioQuest and Kill set it to null, and the scenario map callback recreates it.
    /// </summary>
    private List<QuestMaps> scenarioQuestMaps = new List<QuestMaps> ();
    /// <summary>
    /// Replaced with a freshly built list whenever a scenario map reply carries a difficulties
    /// array, so a reference taken earlier keeps the old entries.
    /// </summary>
    private List<ScenarioDifficultyInfo> scenarioDiffucultyInfos = new List<ScenarioDifficultyInfo> ();
    private SessionBase.EventHandler packetDispatchHandler;
    /// <summary>
    /// Set to true when most requests are sent and back to false in the matching reply handler, so
    /// it reads true while such a reply is outstanding.
    /// </summary>
    public bool waiting;
    private bool isGetCurrentData;
    /// <summary>
    /// Each callback field holds the continuation for one request type. The sending method assigns
    /// it and the matching handler invokes it, so only the most recent request's callback runs.
    /// </summary>
    private Action<Dictionary<string, object>> questDetailFromServerCallback;
    private Action<IMessage> getQuestInfoCallback;
    private Action<LockedQuestListDatas> lockedQuestInfoCallback;
    private Action<List<int>> characterQuestInfoCallback;
    private Action<Dictionary<string, object>> characterQuestMapInfoCallback;
    private Action<Dictionary<string, object>, List<object>> scenarioQuestMapInfoCallback;
    private Action<Dictionary<string, object>> senarioQuestDetailFromServerCallback;
    private List<object> scenarioQuestGetCharacterIds = new List<object>();
    /// <summary>
    /// Several senders reset this to 1 before sending, and the reply handlers overwrite it with the
    /// reply's StateCode.
    /// </summary>
    public int state = 1;

    public int finalChapterId{ get; private set; }

    public List<CharacterQuestData> CharacterQuests = new List<CharacterQuestData>();

    private Action<ScenarioQuestChapters> getScenarioQuestChaptersAction;
    /// <summary>
    /// Last chapter list built by ReceivedScenarioQuestChapters; set to null when a new chapter
    /// request is sent.
    /// </summary>
    private ScenarioQuestChapters scenarioQuestChapters;

    public QuestMapHolder ()
    {
      // Kill unregisters this same stored handler instance, so it has to be kept in the field
      // rather than fetched again.
      this.packetDispatchHandler = Network.Instance.GetPacketHandler (this);
      Network.Instance.RegisterPacketHandler (this.packetDispatchHandler);
    }

    /// <summary>
    /// 現在の難易度
    /// </summary>
    /// <value>The scenario current difficulty.</value>
    public int ScenarioCurrentDifficulty {
      get { return this.scenarioCurrentDifficulty; }
      set { this.scenarioCurrentDifficulty = value; }
    }

    public List<ScenarioDifficultyInfo> ScenarioDiffucultyInfos {
      get { return this.scenarioDiffucultyInfos; }
    }

    public int ScenarioLastDiffuculty {
      get {
        // Takes the last entry of the difficulty list, which is built in the order the server sent
        // the difficulties; a null entry yields difficulty 1.
        ScenarioDifficultyInfo info = this.scenarioDiffucultyInfos [this.scenarioDiffucultyInfos.Count - 1];
        if (info != null) {
          return info.difficulty;
        }
        return 1;
      }
    }

    /// <summary>
    /// マップで表示するキャラクターIDのリスト
    /// </summary>
    /// <value>The scenario quest get character identifiers.</value>
    public List<object> ScenarioQuestGetCharacterIds {
      get { return this.scenarioQuestGetCharacterIds; }
    }

    public LockedQuest LockedQuestData {
      get { return this.lockedQuest; }
    }

    [Obsolete ("Please Use GameManager.Inatance.XXXXX")]
    public static QuestMapHolder Instance {
      get {
        // Forwards to the holder owned by the game manager, so both routes reach the same object.
        return GameManager.Instance.questMapHolder;
      }
    }

    public bool IsInitialized ()
    {
      // Becomes true once a successful quest map reply creates data; Initialize makes it false
      // again until the next reply arrives.
      return this.data != null;
    }

    public void Initialize ()
    {
      // Loads the quest_data text set only when it is not already loaded.
      if (!I18n.Instance.IsLoaded ("quest_data")) {
        I18n.Instance.Load ("quest_data");
      }
      // Clearing first means Get and GetCharacterQuestMaps return null, rather than maps from
      // before, while the new request is pending.
      this.data = null;
      this.characterQuestMaps = null;
      this.scenarioQuestMaps = null;
      this.lockedQuest = null;

      // Called without a chapter id, so the reply also becomes the current chapter.
      this.LoadChapterDataFromServer ();
    }

    /// <summary>
    /// Same reset as Initialize but sends no request. The scenario map callback rebuilds
    /// scenarioQuestMaps when GetScenarioQuestMapInfo gets its reply.
    /// </summary>
    public void InitializeScenarioQuest ()
    {
      if (!I18n.Instance.IsLoaded ("quest_data")) {
        I18n.Instance.Load ("quest_data");
      }
      this.data = null;
      this.characterQuestMaps = null;
      this.scenarioQuestMaps = null;
      this.lockedQuest = null;
    }

    public void LoadChapterDataFromServer (int? _chapterId = null)
    {   

      this.waiting = true;
      this.state = 1;

      // Only a request without a chapter id lets the reply move the current chapter. Calling with
      // no argument and getting chapter_id 4 back calls SetCurrentChapterId(4). Calling with 7
      // stores chapter 7's map but leaves the current chapter unchanged.
      this.isGetCurrentData = !_chapterId.HasValue;

      Dictionary<string,object> parameters = new Dictionary<string, object> ();
      // With no chapter id the parameter is left out entirely rather than sent as null.
      if (_chapterId.HasValue) {
        parameters.Add ("chapter_id", _chapterId);
      }
      Network.Instance.GameServer.Send (PacketMessage.Create (PacketConst.PK_QUEST_MAP_INFO, parameters));
    }

    public void Kill ()
    {
      Network.Instance.UnregisterPacketHandler (this.packetDispatchHandler);
      this.data = null;
      this.characterQuestMaps = null;
      this.scenarioQuestMaps = null;
      this.lockedQuest = null;
    }

    public QuestMap Get (int _chapterId)
    {
      // Returns null both when no maps are loaded yet and when the chapter id is absent from them.
      if (this.data != null && this.data.IsQuestMapData (_chapterId)) {
        return this.data.Get (_chapterId);
      }
      return null;
    }

    public Dictionary<int, QuestMap> Gets ()
    {
      // Unlike Get, this goes straight through to data, so it needs a completed quest map reply
      // first.
      return this.data.Gets ();
    }

    public QuestMaps GetQuestMaps ()
    {
      return this.data;
    }

    public QuestMaps GetCharacterQuestMaps (int _characterId)
    {
      // Null when that character's maps were never received, or after Initialize or Kill cleared
      // the dictionary.
      if (this.characterQuestMaps != null && this.characterQuestMaps.ContainsKey (_characterId)) {
        return this.characterQuestMaps [_characterId];
      }
      return null;
    }

    /// <summary>
    /// 帝国の通常クエストマップ情報パケットを受信した時の処理.
    /// </summary>
    /// <param name="_msg">Message.</param>
    [PacketDispatch (PacketConst.PK_QUEST_MAP_INFO)]
    public PacketResult ReceivedQuestMaps (IMessage _msg)
    {
      // Waiting is cleared before the state checks, so every outcome below ends the wait.
      this.waiting = false;
      this.state = _msg.StateCode;

      // A busy server only shows the timeout message and reports SUCCESS; the cached data is left
      // as it was.
      if (this.state == (int)PacketState.ERR_SERVER_BUSY) {
        MessageBox.Show (I18n.Instance.t ("error_timeout", "error"));
        return PacketResult.SUCCESS;
      }

      if (this.state != (int)PacketState.OK) {
        return PacketResult.POPUP_FAILURE_JUMP_START;
      }

      // Created on the first successful reply. Later replies hand their map to SetData on this
      // same object.
      if (this.data == null) {
        this.data = new QuestMaps ();
      }

      Dictionary<string, object> mapData = (Dictionary<string, object>)_msg.MessageData ["map"];
      // An empty or missing map entry stores nothing, but isGetCurrentData is still reset below.
      if (mapData != null && mapData.Count > 0) {
        data.SetData (mapData);
        if (isGetCurrentData && mapData.ContainsKey ("chapter_id")) {
          data.SetCurrentChapterId (mapData ["chapter_id"].ToInt ());
        }
      }

      // Reset so that a later reply to a chapter-specific request cannot move the current chapter.
      isGetCurrentData = false;
      return PacketResult.SUCCESS;
    }

    /// <summary>
    /// キャラのクエストマップ情報があるか
    /// </summary>
    /// <returns><c>true</c>, if quest maps was ised, <c>false</c> otherwise.</returns>
    /// <param name="_characterId">Character identifier.</param>
    public bool IsCharacterQuestMaps (int _characterId)
    {
      if (this.characterQuestMaps == null) {
        return false;
      }
      return this.characterQuestMaps.ContainsKey (_characterId);
    }

    public void GetQuestDetailFromServer (int _chapterId, int _questId, Action<Dictionary<string, object>> _action, int _additionalId = 0)
    {
      // Needs data to exist, so a quest map reply must have arrived first. The previous detail is
      // cleared before asking again.
      this.data.questInformationFromServer = null;
      this.questDetailFromServerCallback = _action;

      this.waiting = true;
      Dictionary<string, object> dict = new Dictionary<string, object> () {
        { "quest_id", _questId },
        { "additional_id", _additionalId },
        { "chapter_id", _chapterId }
      };
      Network.Instance.GameServer.Send (PacketMessage.Create (PacketConst.PK_QUEST_DETAIL_INFO, dict));
    }

    /// <summary>
    /// 帝国のクエスト詳細情報
    /// </summary>
    /// <param name="_msg">Message.</param>
    [PacketDispatch (PacketConst.PK_QUEST_DETAIL_INFO)]
    public PacketResult ReceivedQuestInformation (IMessage _msg)
    {
      this.waiting = false;
      if (!_msg.IsStateOK) {
        return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
      }
      Dictionary<string, object> questDict = (Dictionary<string, object>)_msg.MessageData ["quest"];
      // Only the quest sub-dictionary reaches the callback. A failed reply returns the
      // scene-reload result without calling it.
      questDetailFromServerCallback.Invoke (questDict);

      return PacketResult.SUCCESS;
    }


    /// <summary>
    /// キャラクター出撃一覧情報取得.
    /// </summary>
    /// <param name="_characterId">Character identifier.</param>
    public void GetCharacterQuestAndLockedQuest (int _characterId, Action<IMessage> _callback)
    {
      this.getQuestInfoCallback = _callback;
      Dictionary<string,object> dict = new Dictionary<string, object>();
      dict.Add("character_id", _characterId);
      Network.Instance.GameServer.Send ( PacketMessage.Create(PacketConst.PK_CHARACTER_AVAILABLE_QUEST,dict));

    }

    [PacketDispatch(PacketConst.PK_CHARACTER_AVAILABLE_QUEST)]
    public PacketResult ReceiveCharacterQuestAndLockedQuest(IMessage _msg){
      if (!_msg.IsStateOK &&  this.getQuestInfoCallback == null) {
        return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
      }
      // The callback gets the whole message, including its state code, so it has to check that
      // state itself.
      this.getQuestInfoCallback.Invoke(_msg);
      return PacketResult.SUCCESS;
    }

    /// <summary>
    /// ロッククエストのリストを取得.
    /// </summary>
    /// <param name="_callback">Callback.</param>
    public void GetLockedQuestIds (Action<LockedQuestListDatas> _callback)
    {
      this.lockedQuestInfoCallback = _callback;
      this.waiting = true;
      // This request carries no parameters.
      Network.Instance.GameServer.Send (PacketMessage.Create (PacketConst.PK_LOCKED_QUEST_INFO));
    }

    /// <summary>
    /// パケット受信:IDリスト.
    /// </summary>
    /// <param name="_msg">Message.</param>
    [PacketDispatch (PacketConst.PK_LOCKED_QUEST_INFO)]
    public PacketResult ReceivedGetLockedQuestIds (IMessage _msg)
    {
      this.waiting = false;
      // The reply is judged by whether the locked_quest_list key is present, not by its state
      // code.
      if (!_msg.MessageData.ContainsKey ("locked_quest_list")) {
        return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
      }

      LockedQuestListDatas lockedQuestList = new LockedQuestListDatas (_msg);
      this.lockedQuestInfoCallback.Invoke (lockedQuestList);
      return PacketResult.SUCCESS;
    }

    /// <summary>
    /// ロッククエスト情報を取得.
    /// </summary>
    /// <param name="_characterId">キャラクターID</param>
    public void GetLockedQuestDifficultyLevel (int _characterId)
    {
      this.waiting = true;
      this.state = 1;
      Network.Instance.GameServer.Send (PacketMessage.Create (PacketConst.PK_LOCKED_QUEST_DIFFICULTY_LEVEL, new Dictionary<string, object> () {
        { "character_id", _characterId }
      }));
    }

    /// <summary>
    /// ロッククエスト情報取得時のパケット受信処理
    /// </summary>
    [PacketDispatch (PacketConst.PK_LOCKED_QUEST_DIFFICULTY_LEVEL)]
    public PacketResult ReceivedLockedQuestDifficultyLevel (IMessage _msg)
    {
      // On failure, waiting is cleared and SUCCESS returned, and any earlier lockedQuest stays
      // unchanged.
      this.state = _msg.StateCode;
      if (!_msg.IsStateOK) {
        this.waiting = false;
        return PacketResult.SUCCESS;
      }

      if (this.lockedQuest == null) {
        this.lockedQuest = new LockedQuest ();
      }

      this.lockedQuest.UpdateLockedQuestDataFromServer (_msg.MessageData);
      this.waiting = false;
      return PacketResult.SUCCESS;
    }

    /// <summary>
    /// ロッククエストの難易度ごとの情報を取得したいので
    /// </summary>
    /// <param name="_questId">Quest identifier.</param>
    /// <param name="_characterId">キャラクターID.</param>
    public void GetLockedQuestDetail (int _questId, int _characterId, int _difficulty)
    {
      this.waiting = true;

      // The Quest singleton gets the quest id, difficulty and character before the reply arrives.
      // Only character_id and difficulty go into the packet.
      LoadingManager.Instance.ShowLoading (1f);
      // クエストとキャラクター情報をクエスト情報に設定
      Singleton<Quest>.Instance.SetLockedQuestInformation (_questId, _difficulty, _characterId);

      // ここからロックドクエストの詳細を送るぱけっと
      Dictionary<string,object> parameters = new Dictionary<string, object>();
      parameters.Add("character_id", _characterId);
      parameters.Add("difficulty", _difficulty);
      Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_LOCKED_QUEST_DETAIL_INFO,parameters));
    }

    [PacketDispatch(PacketConst.PK_LOCKED_QUEST_DETAIL_INFO)]
    public PacketResult ReceivedLockedQuestDetail(IMessage _msg){
      // ぱけっと取得に失敗したら
      if (!_msg.IsStateOK) {
        this.waiting = false;
        // The loading overlay is hidden only after the player closes the connection error box.
        MessageBox.Show (I18n.Instance.t ("error_connection", "error"), (_sender, _result) => {
          LoadingManager.Instance.HideLoading ();
        }, MessageBoxConst.MsgBoxButton.OK);
        return PacketResult.SUCCESS;
      }

      // ぱけっと解析できなかった場合
      if (this.lockedQuest == null || this.lockedQuest.Main == null || !_msg.MessageData.ContainsKey ("quest")) {
        MessageBox.Show (I18n.Instance.t ("error_battle_data", "error"), (_sender, _result) => {
          SceneManager.Instance.LoadScene (SceneManager.SceneId.HOME);
        });
        this.waiting = false;
        return PacketResult.SUCCESS;
      }

      // ポップアップ表示→戦闘ボタン押下→戦闘開始処理
      this.lockedQuest.Main.ShowLockedQuestDetail (_msg.MessageData);
      this.waiting = false;
      return PacketResult.SUCCESS;
    }

    public void GetCharacterQuestIds (Action<List<int>> _callback)
    {
      this.characterQuestInfoCallback = _callback;

      this.waiting = true;
      this.state = 1;
      Network.Instance.GameServer.Send (PacketMessage.Create (PacketConst.PK_CHARACTER_QUEST_INFO));
    }

    [PacketDispatch (PacketConst.PK_CHARACTER_QUEST_INFO)]
    public PacketResult ReceivedGetCharacterQuestIds (IMessage _msg)
    {
      this.waiting = false;
      // The state code is recorded before the key check, so it reflects the reply even when the
      // list is missing.
      this.state = _msg.StateCode;

      if (!_msg.MessageData.ContainsKey ("character_quest_list")) {
        return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
      }

      List<int> questList = new List<int> ();
      List<object> objects = (List<object>)_msg.MessageData ["character_quest_list"];
      // Keeps only character_id from each entry: [{character_id:12},{character_id:30}] becomes
      // [12, 30], in server order.
      for (int i = 0; i < objects.Count; i++) {
        Dictionary<string, object> data = (Dictionary<string, object>)objects [i];
        questList.Add (data ["character_id"].ToInt ());
      }

      this.characterQuestInfoCallback.Invoke (questList);

      return PacketResult.SUCCESS;
    }

    public void GetCharacterQuestMapInfo(int _characterId, int? _chapterId = null)
    {
      this.waiting = true;
      this.state = 1;
      Dictionary<string, object> param = new Dictionary<string, object> () {
        { "character_id", _characterId }
      };
      if (_chapterId.HasValue) {
        param.Add ("chapter_id", _chapterId.Value);
      }

      // The lambda captures _characterId and _chapterId, so the reply is stored under the
      // character that was requested. A null or empty map stores nothing.
      this.characterQuestMapInfoCallback = (map) => {
        if (map != null && map.Count > 0) {
          QuestMaps data;
          // An existing QuestMaps for the character is reused, and a new one is created and added
          // only the first time.
          if (this.IsCharacterQuestMaps (_characterId)) {
            data = this.GetCharacterQuestMaps (_characterId);
          } else {
            if (this.characterQuestMaps == null) {
              this.characterQuestMaps = new Dictionary<int, QuestMaps> ();
            }
            data = new QuestMaps(_characterId);
            this.characterQuestMaps.Add (_characterId, data);
          }

          data.SetData (map);

          // As in ReceivedQuestMaps, the reply moves the current chapter only when no chapter id
          // was requested.
          if (!_chapterId.HasValue && map.ContainsKey ("chapter_id")) {
            data.SetCurrentChapterId (map ["chapter_id"].ToInt ());
          }
        }
      };

      Network.Instance.GameServer.Send (PacketMessage.Create (PacketConst.PK_CHARACTER_QUEST_MAP_INFO,param));
    }

    [PacketDispatch (PacketConst.PK_CHARACTER_QUEST_MAP_INFO)]
    public PacketResult ReceivedCharacterQuestMapInfo (IMessage _msg)
    {
      this.waiting = false;
      this.state = _msg.StateCode;

      Dictionary<string, object> mapData = null;
      switch (this.state) {
      case (int)PacketState.OK:
        if (!_msg.MessageData.ContainsKey("map")){
          // An OK reply without a map returns POPUP_FAILURE and never invokes the callback.
          return PacketResult.POPUP_FAILURE;
        }
        mapData = (Dictionary<string, object>)_msg.MessageData ["map"];
        break;
      // This state sends a null map to the callback, which then stores nothing, and the handler
      // still reports SUCCESS.
      case (int)PacketState.ERR_QUEST_USER_CHARACTER_ID:
        break;
      default:
        return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
      }

      this.characterQuestMapInfoCallback.Invoke (mapData);

      return PacketResult.SUCCESS;
    }

    /// <summary>
    /// シナリオクエストデータがあるか
    /// </summary>
    /// <returns><c>true</c>, if scenario quest maps was ised, <c>false</c> otherwise.</returns>
    /// <param name="_eventId">Event identifier.</param>
    public bool IsScenarioQuestMaps (int _eventId)
    {
      if (this.scenarioQuestMaps == null) {
        return false;
      }

      return (this.scenarioQuestMaps != null && this.scenarioQuestMaps.Count > 0);
    }

    /// <summary>
    /// 指定のシナリオクエストデータを取得する
    /// </summary>
    /// <returns>The scenario quest maps.</returns>
    /// <param name="_eventsId">Events identifier.</param>
    public QuestMaps GetScenarioQuestMaps (int _eventId, int _difficulty)
    {
      if (this.scenarioQuestMaps == null) {
        return null;
      }
      // Find returns the first entry matching both event id and difficulty, or null.
      return this.scenarioQuestMaps.Find (x => x.scenarioQuestEventId == _eventId && x.scenarioQuestDifficulty == _difficulty);
    }

    /// <summary>
    /// ドロップキャラ編成より戻ってきた際の再度情報を取得させるため
    /// </summary>
    /// <param name="_eventId">Event identifier.</param>
    public void RemoveScenarioQuestMaps (int _eventId, int _difficulty)
    {
      if (this.scenarioQuestMaps == null) {
        return;
      }

      // After removal, the next GetScenarioQuestMapInfo reply for this pair creates a fresh
      // QuestMaps instead of updating the old one.
      QuestMaps questMaps = this.scenarioQuestMaps.Find (x => x.scenarioQuestEventId == _eventId && x.scenarioQuestDifficulty == _difficulty);
      if (questMaps != null) {
        this.scenarioQuestMaps.Remove (questMaps);
      }
    }

    public void GetScenarioQuestMapInfo (int _eventId, int _moduleId, int _difficulty, int? _chapterId = null)
    {
      this.waiting = true;
      this.state = 1;

      Dictionary<string, object> parameters = new Dictionary<string, object> (){ { "event_id", _eventId } };
      // Difficulty 0 is left out of the request so the server picks one; the callback then adopts
      // the difficulty the server returned.
      if (_difficulty != 0) {
        parameters.Add ("difficulty", _difficulty);
      }
      if (_chapterId.HasValue) {
        parameters.Add ("chapter_id", _chapterId.Value);
      }

      this.scenarioQuestMapInfoCallback = (map, difficulties) => {
        //シナリオクエストのマップ情報を作成
        if (map != null && map.Count > 0) {
          // With difficulty 0 the lookup is redone under the difficulty the server returned.
          QuestMaps data = this.GetScenarioQuestMaps (_eventId, _difficulty);

          if (_difficulty == 0 && map.ContainsKey("difficulty")){
            // Example: requesting with difficulty 0 and getting difficulty 2 back sets
            // scenarioCurrentDifficulty to 2 and looks up the event's difficulty-2 entry. A
            // nonzero request leaves scenarioCurrentDifficulty untouched.
            this.scenarioCurrentDifficulty = map ["difficulty"].ToInt ();
            data = this.GetScenarioQuestMaps (_eventId, this.scenarioCurrentDifficulty);
          }

          if (data == null) {
            if (this.scenarioQuestMaps == null) {
              this.scenarioQuestMaps = new List<QuestMaps> ();
            }
            // The new entry takes its difficulty from the server's map, so later lookups with that
            // difficulty find it.
            data = new QuestMaps(_eventId, _moduleId, map ["difficulty"].ToInt());

            this.scenarioQuestMaps.Add (data);
          }

          data.SetData (map);

          // Raises EnabledChapterId only when it is already nonzero and below the reply's chapter.
          // For example, 3 with chapter_id 5 becomes 5, while 0 stays 0.
          if (data.EnabledChapterId != 0 && data.EnabledChapterId < map ["chapter_id"].ToInt ()) { // EnabledChapterIdの更新
            data.EnabledChapterId = map ["chapter_id"].ToInt ();
          }

          if (!_chapterId.HasValue && map.ContainsKey ("chapter_id")) {
            data.SetCurrentChapterId (map ["chapter_id"].ToInt ());
          }

          // The difficulty list is rebuilt only inside the non-empty map branch, so error replies
          // with a null map leave the previous list.
          if (difficulties != null) {
            this.scenarioDiffucultyInfos = new List<ScenarioDifficultyInfo>();
            for (int i = 0; i < difficulties.Count; i++) {
              Dictionary<string, object> diff = (Dictionary<string, object>)difficulties [i];
              ScenarioDifficultyInfo info = new ScenarioDifficultyInfo();
              info.difficulty = diff ["difficulty"].ToInt();
              // Convert.ToBoolean turns the server values into flags for whether each difficulty
              // is open and cleared.
              info.isOpen = Convert.ToBoolean(diff ["is_open"]);
              info.isCleard = Convert.ToBoolean(diff ["is_cleard"]);
              this.scenarioDiffucultyInfos.Add (info);
            }
          }
        }
      };
      Network.Instance.GameServer.Send (PacketMessage.Create (PacketConst.PK_SCENARIO_QUEST_MAP_INFO, parameters));
    }

    /// <summary>
    /// シナリオクエスト情報を受信した際の処理
    /// </summary>
    /// <returns>The scenario quest map info.</returns>
    [PacketDispatch (PacketConst.PK_SCENARIO_QUEST_MAP_INFO)]
    public PacketResult ReceivedScenarioQuestMapInfo (IMessage _msg)
    {
      this.waiting = false;
      this.state = _msg.StateCode;

      Dictionary<string, object> mapData = null;
      List<object> difficulties = null;

      switch (this.state) {
      case (int)PacketState.OK:
        if (!_msg.MessageData.ContainsKey ("map")) {
          return PacketResult.POPUP_FAILURE;
        }
        mapData = (Dictionary<string, object>)_msg.MessageData ["map"];
        break;

      case (int)PacketState.ERR_EVENT_NOT_OPEN:
        // Not-open shows a message and breaks rather than returning, so the code below still runs
        // and the callback receives a null map and stores nothing.
        MessageBox.Show (I18n.Instance.t ("scenario_error_not_open", string.Empty), null, (sender, resultOK) => {
        });
        break;
      case (int)PacketState.ERR_EVENT_NOT_EXIST:
      case (int)PacketState.ERR_EVENT_NOT_ENTRY:
      case (int)PacketState.ERR_EVENT_CHARA_NOT_EXIST:
        // These states show the out-of-period message, and closing it goes to HOME. Like not-open,
        // they fall through to the code below with a null map.
        MessageBox.Show (I18n.Instance.t ("scenario_error_outofperiod", string.Empty), null, (sender, resultOK) => {
          SceneManager.Instance.LoadScene (SceneManager.SceneId.HOME);
        });
        break;
      case (int)PacketState.ERR_QUEST_ALL_COMPLETED:
        // Switches to the EVENT scene without a message, then falls through with a null map.
        SceneManager.Instance.LoadScene (SceneManager.SceneId.EVENT);
        break;
      default:
        // Any other state shows the network error with packet type and state code, reloads through
        // ReloadScene when closed, and returns before the callback.
        string message = string.Format (I18n.Instance.t ("error_netowork_state", "error"), string.Format (" {0}-{1}", _msg.PacketType, _msg.StateCode));
        MessageBox.Show (message, (_obj, _res) => {
          this.ReloadScene ();
        });
        return PacketResult.SUCCESS;
      }

      if (_msg.MessageData.ContainsKey ("difficulties")) {
        difficulties = (List<object>)_msg.MessageData ["difficulties"];
      }
      if (_msg.MessageData.ContainsKey ("is_first_view")) {
        // Only the value 1 counts as true; any other value clears the flag.
        this.IsScenarioQuestFirstView = (_msg.MessageData ["is_first_view"].ToInt () == 1);
      }
      if (_msg.MessageData.ContainsKey ("get_character_ids")) {
        // The old list is emptied before being replaced, so a reference obtained earlier through
        // ScenarioQuestGetCharacterIds is left empty.
        this.scenarioQuestGetCharacterIds.Clear ();
        this.scenarioQuestGetCharacterIds = (List<object>)_msg.MessageData ["get_character_ids"];
      }
      // Runs for OK and for the handled error states that break out of the switch; in those error
      // states the map argument is null.
      this.scenarioQuestMapInfoCallback.Invoke (mapData, difficulties);
      return PacketResult.SUCCESS;
    }

    /// <summary>
    /// シナリオクエスト詳細情報
    /// </summary>
    public void GetScenarioQuestDetailFromServer (int _eventId, int _difficulty, int _chapterId, int _questId, Action<Dictionary<string, object>> _action)
    {
      this.senarioQuestDetailFromServerCallback = _action;

      this.waiting = true;

      Dictionary<string,object> param = new Dictionary<string, object> (){
        { "event_id", _eventId },
        { "difficulty", _difficulty },
        { "quest_id", _questId },
        { "chapter_id", _chapterId }
      };
      Network.Instance.GameServer.Send (PacketMessage.Create (PacketConst.PK_SCENARIO_QUEST_DETAIL_INFO, param));
    }

    [PacketDispatch (PacketConst.PK_SCENARIO_QUEST_DETAIL_INFO)]
    public PacketResult ReceivedScenarioQuestInformation (IMessage _msg)
    {
      this.waiting = false;
      // Every failure shows a message that leads to HOME, and the callback is not invoked.
      if (!_msg.IsStateOK) {
        switch (_msg.StateCode) {
        case (int)PacketState.ERR_EVENT_NOT_EXIST:
        case (int)PacketState.ERR_EVENT_NOT_ENTRY:
        case (int)PacketState.ERR_EVENT_CHARA_NOT_EXIST:
          MessageBox.Show (I18n.Instance.t ("error_event_notexists", "error"), string.Empty, (_sender, _result) => {
            SceneManager.Instance.LoadScene (SceneManager.SceneId.HOME);
          }, TextAnchor.UpperCenter);
          break;
        default:
          string message = string.Format (I18n.Instance.t ("error_netowork_state", "error"), string.Format (" {0}-{1}", _msg.PacketType, _msg.StateCode));
          MessageBox.Show (message, (_obj, _res) => {
            SceneManager.Instance.LoadScene (SceneManager.SceneId.HOME);
          });
          break;
        }
        return PacketResult.SUCCESS;
      }

      Dictionary<string, object> questDict = (Dictionary<string, object>)_msg.MessageData ["quest"];
      // The whole MessageData reaches the callback here, while the normal quest detail passes only
      // the quest sub-dictionary.
      senarioQuestDetailFromServerCallback.Invoke (_msg.MessageData);
      return PacketResult.SUCCESS;
    }

    /// <summary>
    /// シナリオもクエストチャプター取得
    /// </summary>
    /// <param name="_eventId">イベントID</param>
    /// <param name="_action">取得後に呼ぶ処理</param>
    public void GetScenarioQuestChapters (int _eventId, int _difficulty, Action<ScenarioQuestChapters> _action)
    {
      // The overlay shown here is hidden as the first step of the reply handler, whatever the
      // reply's state.
      LoadingManager.Instance.ShowLoading (1f);

      this.getScenarioQuestChaptersAction = _action;
      this.scenarioQuestChapters = null;

      this.waiting = true;

      this.getScenarioQuestChaptersAction = _action;
      Network.Instance.GameServer.Send (PacketMessage.Create (PacketConst.PK_SCENARIO_QUEST_CHAPTER_LIST, new Dictionary<string, object> () {
        { "event_id", _eventId },
        { "difficulty", _difficulty }
      }));
    }

    [PacketDispatch (PacketConst.PK_SCENARIO_QUEST_CHAPTER_LIST)]
    public PacketResult ReceivedScenarioQuestChapters(IMessage _msg)
    {
      // Hidden before the state check, so failure paths do not leave the overlay up.
      LoadingManager.Instance.HideLoading();

      this.waiting = false;
      if (!_msg.IsStateOK) {
        switch (_msg.StateCode) {
        case (int)PacketState.ERR_EVENT_NOT_EXIST:
        case (int)PacketState.ERR_EVENT_NOT_ENTRY:
        case (int)PacketState.ERR_EVENT_CHARA_NOT_EXIST:
          MessageBox.Show (I18n.Instance.t ("error_event_notexists", "error"), string.Empty, (_sender, _result) => {
            SceneManager.Instance.LoadScene (SceneManager.SceneId.HOME);
          }, TextAnchor.UpperCenter);
          break;
        default:
          string message = string.Format (I18n.Instance.t ("error_netowork_state", "error"), string.Format (" {0}-{1}", _msg.PacketType, _msg.StateCode));
          MessageBox.Show (message, (_obj, _res) => {
            SceneManager.Instance.LoadScene (SceneManager.SceneId.HOME);
          });
          break;
        }
        return PacketResult.SUCCESS;
      }

      int difficulty = _msg.MessageData ["difficulty"].ToInt ();
      // When last_chapter_id is absent it defaults to 0. The complete and chapter data are read
      // without presence checks.
      int lastChapterId = (_msg.MessageData.ContainsKey ("last_chapter_id")) ? _msg.MessageData ["last_chapter_id"].ToInt () : 0;
      Dictionary<string, object> complete = (Dictionary<string, object>)_msg.MessageData ["complate"];
      List<object> chapterInfos = (List<object>)_msg.MessageData ["chapters"];
      this.scenarioQuestChapters = new ScenarioQuestChapters (lastChapterId, difficulty, complete, chapterInfos);
      this.getScenarioQuestChaptersAction.Invoke (this.scenarioQuestChapters);

      return PacketResult.SUCCESS;
    }

    private void ReloadScene ()
    {
      Dictionary<string, object> currentMapSceneData = SceneManager.Instance.LoadSceneData (SceneManager.SceneId.QUEST_MAP) as Dictionary<string, object>;
      // Scenario maps need event_id and module_id in their scene data to be rebuilt, so both are
      // carried into the reload; otherwise the current scene is simply reloaded.
      if (currentMapSceneData != null && currentMapSceneData.ContainsKey ("event_id") & currentMapSceneData.ContainsKey ("module_id")) {
        // シナリオクエストのマップの場合はイベント情報を引き継いで再読み込み
        SceneManager.Instance.LoadScene (SceneManager.SceneId.QUEST_MAP, new Dictionary<string, object>{ 
          { "event_id", currentMapSceneData ["event_id"].ToInt () }, 
          { "module_id", currentMapSceneData ["module_id"].ToInt () },
        });
      } else {
        SceneManager.Instance.LoadScene (SceneManager.Instance.CurrentScene);
      }
    }

	/// <summary>
	/// シナリオデバッグ機能：クエストクリアチェックなし
	/// </summary>
	/// <param name="_eventId">イベントID</param>
	public void GetScenarioQuestDebugAdvanceQuest(int _eventId){
	  this.waiting = true;
	  Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_SCENARIO_QUEST_DEBUG_ADVANCE_QUEST,new Dictionary<string,object>{{"event_id",_eventId}}));
	}
	[PacketDispatch(PacketConst.PK_SCENARIO_QUEST_DEBUG_ADVANCE_QUEST)]
	public PacketResult ReceivedScenarioQuestDebugAdvanceQuest(IMessage _msg){
	  this.waiting = false;
	  // A failure shows the network error and reloads through ReloadScene, which keeps a scenario
	  // map's event and module.
	  if (!_msg.IsStateOK) {
		string message = string.Format (I18n.Instance.t ("error_netowork_state", "error"), string.Format (" {0}-{1}", _msg.PacketType, _msg.StateCode));
		MessageBox.Show (message, (_obj, _res) => {
		  this.ReloadScene ();
		});
		return PacketResult.SUCCESS;
	  }
	  // A successful reply does nothing here beyond clearing waiting.
	  return PacketResult.SUCCESS;
	}

	/// <summary>
	/// シナリオデバッグ機能：チャプタークリアチェックなし
	/// </summary>
	/// <param name="_eventId">イベントID</param>
	public void GetScenarioQuestDebugAdvanceChapter(int _eventId){
	  this.waiting = true;
	  Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_SCENARIO_QUEST_DEBUG_ADVANCE_CHAPTER,new Dictionary<string,object>{{"event_id",_eventId}}));
	}
	[PacketDispatch(PacketConst.PK_SCENARIO_QUEST_DEBUG_ADVANCE_CHAPTER)]
	public PacketResult ReceivedScenarioQuestDebugAdvanceChapter(IMessage _msg){
	  this.waiting = false;
	  // Same failure handling as the quest-advance reply: error message, then ReloadScene.
	  if (!_msg.IsStateOK) {
		string message = string.Format (I18n.Instance.t ("error_netowork_state", "error"), string.Format (" {0}-{1}", _msg.PacketType, _msg.StateCode));
		MessageBox.Show (message, (_obj, _res) => {
		  this.ReloadScene ();
		});
		return PacketResult.SUCCESS;
	  }
	  return PacketResult.SUCCESS;
	}

	public void LoadMapImages(){
		// With no maps loaded nothing is requested.
		if (this.data == null) {
			return;
		}
		foreach (KeyValuePair<int,QuestMap> pair in this.data.Gets ()) {
			// Two sprite bundles are requested per chapter key; key 3 requests bg_quest_area_3 and
			// bg_quest_road_3 under Additional/Images.
			Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/Images/bg_quest_area_"+pair.Key,AssetType.SPRITE);
			Singleton<ResourceManager>.Instance.GetAssetBundle("Additional/Images/bg_quest_road_"+pair.Key,AssetType.SPRITE);
		}
	}
	public void UnloadMapImages(){
		// Walks the current data, so calling this after data has been nulled leaves bundles from
		// the earlier data loaded; call it before Initialize or Kill.
		if (this.data == null) {
			return;
		}
		foreach (KeyValuePair<int,QuestMap> pair in this.data.Gets ()) {
			// Builds the same paths that LoadMapImages requested, so each bundle loaded there is
			// unloaded here.
			Singleton<ResourceManager>.Instance.Unload("Additional/Images/bg_quest_area_"+pair.Key);
			Singleton<ResourceManager>.Instance.Unload("Additional/Images/bg_quest_road_"+pair.Key);
		}
	}
  }
}
