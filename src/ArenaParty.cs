/*
 * Drives the party screen before an arena battle against a rival player. The constructor reads the
 * rival's and the player's own data from a dictionary. Start shows a countdown widget and records
 * the start time. Update is polled after that and returns 1 exactly once, when the interval runs
 * out. StorePartyData loads the QUEST_BATTLE scene with the chosen characters plus the stored
 * rival data and invokes the callback with 1. Start must run before Update, because Update reads
 * timeText, formatText and intervalStartTime, which Start sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
	public class ArenaParty : IPartyTypeProcess
	{
		// キャラクターデータ
		private List<Character> characters;

		// 関連データ
		private int questId;
		private int ranking;
		private int rivalRanking;
		private int rivalPlayerId;
		private string rivalPlayerName = string.Empty;
		private int rivalIconId;
		private int rivalIconFrameId;
		private int intervalTimeSecond;
		private double elapsedTimeSecond = 0;
		private DateTime intervalStartTime;
		
		// インターバル用変数
		private bool isTimeOver;
		private string formatText;
		private GameObject intervalTimer;
		private Text timeText;

		private int battleId;

		// コンストラクタ
		public ArenaParty(Dictionary<string, object> _data)
		{
			if(_data == null){
				return;
			}

			// Every key read here must be present, because the dictionary indexer throws on a
			// missing key. With null data, every int stays 0.
			this.rivalPlayerId = _data["playerId"].ToInt();
			this.rivalPlayerName = _data["playerName"].ToString();
			this.rivalRanking = _data["ranking"].ToInt();
			this.rivalIconId = _data["iconId"].ToInt();
			this.rivalIconFrameId = _data["frameId"].ToInt();
			this.intervalTimeSecond = _data["interval"].ToInt();
			this.ranking = _data["own_ranking"].ToInt();
			this.questId = _data["questId"].ToInt();
			this.battleId = _data["battleId"].ToInt();
		}

		// パーティ情報の保存
		public IEnumerator StorePartyData(System.Action<int> _callback)
		{
			// Without a prior non-null SetCharacterList call, there is no party to pass to the
			// battle scene.
			if(this.characters == null){
				throw new Exception(I18n.Instance.t("error_character_info", "error"));
			}

			// シーンを戻る際に、パーティ情報を引数で渡してあげる
			SceneManager.Instance.LoadScene(
				SceneManager.SceneId.QUEST_BATTLE,
				new Dictionary<string, object>() {
					{"battleId",       this.battleId},
					{"characterIds",   this.characters},
					{"ranking",        this.rivalRanking},
					{"playerId",       this.rivalPlayerId},
					{"playerName",     this.rivalPlayerName},
					{"iconId",         this.rivalIconId},
					{"frameId",        this.rivalIconFrameId},
					{"own_ranking",    this.ranking},
					{"questId",        this.questId},
			});

			_callback.Invoke(1);
			yield break;
		}
		
		// シーンを戻る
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
			// ミニ詳細は不要なので非表示にしておく
			_root.Find("ScrollUnitContainer/Title").gameObject.SetActive(false);

			// 発動するボタンのテキストを変更
			_root.Find("PartyUnitArea/StartButton/Text").GetComponent<I18nText>().text = I18n.Instance.t("battle");
			

			// アリーナのタイムアウトは時刻では無くインターバルを使用するので、なんとか.．
			this.formatText = I18n.Instance.t("deadline_arena");
			// The equipment preset feature picks one of two timer widgets. Both must have a child
			// named "Text".
			if(GameManager.GetFeature().IsOpened("equipment_preset")){
				this.intervalTimer = _root.Find("PartyUnitArea/PresetLayoutReserveTime").gameObject;
			}else{
				this.intervalTimer = _root.Find("PartyUnitArea/ReserveTime").gameObject;
			}
			this.timeText = this.intervalTimer.transform.FindChild("Text").GetComponent<Text>();

			// Clearing isTimeOver lets Update report the timeout again after a restart.
			this.intervalTimer.SetActive(true);
			this.isTimeOver = false;
			// The countdown runs from this moment, not from a fixed deadline. Calling Start again
			// restarts the full interval.
			this.intervalStartTime = TimeUtil.UtcNow;
		}
		
		// 更新
		public int Update()
		{
			// Elapsed time is recomputed from the start each frame, so frame timing errors do not
			// add up.
			this.elapsedTimeSecond = (TimeUtil.UtcNow - this.intervalStartTime).TotalSeconds;
			// The elapsed time is truncated, then the result is clamped at zero. For example,
			// interval 300 and elapsed 12.7 give 300 - 12 = 288, while elapsed 310 gives -10,
			// clamped to 0. With an interval of 0, the first Update already times out.
			int currentInterval = Mathf.Max((this.intervalTimeSecond - (int)this.elapsedTimeSecond), 0);
			if(currentInterval > 0){
				// The whole count goes into the seconds argument and TimeSpan normalises it. For
				// example, 288 becomes 4 minutes 48 seconds.
				var span = new TimeSpan(0 ,0 ,currentInterval);
				this.timeText.text = string.Format(this.formatText, StringCommon.FormatTimeSpan(span));
				// The widget is moved to the last sibling each frame so it draws above its
				// siblings.
				this.intervalTimer.transform.SetAsLastSibling();
			}
			else if(!this.isTimeOver)
			{
				// The flag makes the timeout fire once. Later calls fall through and return 0.
				this.isTimeOver = true;
				this.intervalTimer.SetActive(false);
				return 1;
			}
			return 0;
		}
		
		// キャラクターのセット
		public void SetCharacterList(List<Character> _characters)
		{
			if(_characters != null){
				// The list is copied, so later edits to the caller's list do not reach this party.
				// A null argument keeps the previous list.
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
