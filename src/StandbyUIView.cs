/*
 * Runs the pre-battle standby screen with three fixed player seats, a start button and a countdown
 * text. Seat contents live in the serialized StandbyPlayer array, where a playerId of 0 marks an
 * empty seat, so each method finds a player by scanning for a matching id. AddPlayer fills the
 * first empty seat, and RemovePlayer shifts later players left, which keeps occupied seats packed
 * at the front. ShowEmoticon, UpdateStartButton and UpdateReadyIcon act on the seat holding the
 * given id and do nothing if no seat holds it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Saga
{
	/// <summary>
	/// スタンバイ画面
	/// </summary>
	public class StandbyUIView : MonoBehaviour, IDisposable
	{
		// Unity でプレイヤー分作るので Define
		public const int STANDBY_MAX_PLAYER_COUNT = 3;

		[SerializeField]
		private Text textTimeRemaining = null;	// 残り時間

		[SerializeField]
		private UnityEngine.UI.Button startButton = null;		// マルチバトル開始ボタン

		[SerializeField]
		private StyledText textStartButton = null;	// ボタンに表示する文言

		[SerializeField]
		private Sprite spriteEnableButton = null;	// ボタンのイメージ(有効)

		[SerializeField]
		private Sprite spriteDisableButton = null;	// ボタンのイメージ(無効)

		/// <summary>
		/// Needs at least STANDBY_MAX_PLAYER_COUNT entries wired in the inspector, since every loop
		/// indexes seats 0 to 2 without a length check.
		/// </summary>
		[SerializeField]
		private StandbyPlayer[] standbyPlayers;

		/// <summary>
		/// STYLE_C colors the start label while the button is enabled, and STYLE_E once the local
		/// player is ready.
		/// </summary>
		private StyledText.COLORS colorStyleC = StyledText.COLORS.STYLE_C;
		private StyledText.COLORS colorStyleE = StyledText.COLORS.STYLE_E;

		private void Awake() {
			// Every seat starts hidden with id 0, so AddPlayer's search for an empty seat begins
			// at seat 0.
			for(int i = 0; i < STANDBY_MAX_PLAYER_COUNT; ++i) {
				standbyPlayers[i].playerInformation.SetActive(false);
				standbyPlayers[i].ready.SetActive(false);
				standbyPlayers[i].balloon.SetActive(false);
				standbyPlayers[i].playerId = 0;
			}

			// 基本文言を挿入
			textStartButton.text = I18n.Instance.t( "start", "connectbattle" );
		}

		/// <summary>
		/// 削除時に呼び出し
		/// </summary>
		public void Dispose()
		{
			if(standbyPlayers != null)
			{
				standbyPlayers = null;
			}
		}

		/// <summary>
		/// プレイヤーを加える
		/// WaitingUI に置いておきたかったんだけど、座標の計算がややこしすぎるのでコッチにおいた
		/// </summary>
		/// <param name="_playerId">プレイヤーID</param>
		/// <param name="_name">ユーザー名</param>
		/// <param name="_iconId">アイコンタグ</param>
		/// <param name="_isAuthor">主催者フラグ</param>
		public void AddPlayer(int _playerId, string _name, int _level, int _iconId, int _frameId, bool _isAuthor)
		{
			int unusedIndex = 0;
			// Stops at the first empty seat; if a seat holding _playerId comes first, the call
			// does nothing, so a repeated join is not duplicated. Id 0 cannot stand for a real
			// player, because it means empty.
			for(int playerIndex = 0; playerIndex < STANDBY_MAX_PLAYER_COUNT; ++playerIndex) {
				if(standbyPlayers[playerIndex].playerId == _playerId) {
					return;
				}
				if(standbyPlayers[playerIndex].playerId == 0) {
					unusedIndex = playerIndex;
					break;
				}
			}

			standbyPlayers[unusedIndex].playerId = _playerId;
			standbyPlayers[unusedIndex].ready.SetActive(false);
			standbyPlayers[unusedIndex].playerInformation.SetActive(true);
			standbyPlayers[unusedIndex].textPlayerLevel.text = System.String.Format(I18n.Instance.t("lv_with_param", "main"), _level);
			standbyPlayers[unusedIndex].textPlayerName.text = _name;
			standbyPlayers[unusedIndex].accepting.SetActive(false);
			// A new icon is created for each join and placed under the seat's emitter without
			// keeping its world position.
			standbyPlayers[unusedIndex].icon = AvatarHelper.CreateIcon(_iconId, _frameId, 0);
			if(standbyPlayers[unusedIndex].icon != null) {
				standbyPlayers[unusedIndex].icon.transform.SetParent(standbyPlayers[unusedIndex].iconEmitter, false);
			}
		}

		/// <summary>
		/// プレイヤーを削除
		/// </summary>
		/// <param name="_playerId">プレイヤーID</param>
		public void RemovePlayer(int _playerId)
		{
			// 席を詰める
			bool crush = false;
			// For seats [A, B, C], removing A clears seat 0 and sets crush; B moves into seat 0
			// and seat 1 is cleared; C then moves into the freed seat 1 and seat 2 is cleared,
			// giving [B, C, empty]. Each shift empties the seat it came from, so the next shift
			// can land there.
			for(int standbyIndex = 0; standbyIndex < STANDBY_MAX_PLAYER_COUNT; ++standbyIndex)
			{
				// プレイヤーID検索して該当したら
				if(standbyPlayers[standbyIndex].playerId == _playerId)
				{
					standbyPlayers[standbyIndex].playerId = 0;
					standbyPlayers[standbyIndex].ready.SetActive(false);
					standbyPlayers[standbyIndex].playerInformation.SetActive(false);
					standbyPlayers[standbyIndex].textPlayerLevel.text = string.Empty;
					standbyPlayers[standbyIndex].textPlayerName.text = string.Empty;
					standbyPlayers[standbyIndex].balloon.SetActive(false);
					standbyPlayers[standbyIndex].accepting.SetActive(true);
					// The leaving player's icon is only deactivated and dropped from the seat, not
					// destroyed.
					if(standbyPlayers[standbyIndex].icon != null) {
						standbyPlayers[standbyIndex].icon.gameObject.SetActive(false);
						standbyPlayers[standbyIndex].icon = null;
					}
					crush = true;
				}
				else if(crush)
				{
					// 退室したプレイヤーよりインデックスが大きかったら
					if(standbyPlayers[standbyIndex].playerId == 0)
					{
						continue;
					}

					// 1つ左にスライド
					standbyPlayers[standbyIndex - 1].playerId = standbyPlayers[standbyIndex].playerId;
					standbyPlayers[standbyIndex - 1].ready.SetActive(standbyPlayers[standbyIndex].ready.activeSelf);
					standbyPlayers[standbyIndex - 1].textPlayerLevel.text = standbyPlayers[standbyIndex].textPlayerLevel.text;
					standbyPlayers[standbyIndex - 1].textPlayerName.text = standbyPlayers[standbyIndex].textPlayerName.text;
					// Balloons are hidden on both sides of the shift rather than carried along;
					// the icon object is reparented, not recreated.
					standbyPlayers[standbyIndex - 1].balloon.SetActive(false);
					standbyPlayers[standbyIndex - 1].playerInformation.SetActive(true);
					standbyPlayers[standbyIndex - 1].accepting.SetActive(false);
					if(standbyPlayers[standbyIndex].icon != null) {
						standbyPlayers[standbyIndex].icon.transform.SetParent(standbyPlayers[standbyIndex - 1].iconEmitter, false);
						standbyPlayers[standbyIndex - 1].icon = standbyPlayers[standbyIndex].icon;
					}

					// データ残り分はクリア（表示には出ていないが）
					standbyPlayers[standbyIndex].playerId = 0;
					standbyPlayers[standbyIndex].ready.SetActive(false);
					standbyPlayers[standbyIndex].textPlayerLevel.text = string.Empty;
					standbyPlayers[standbyIndex].textPlayerName.text = string.Empty;
					standbyPlayers[standbyIndex].balloon.SetActive(false);
					standbyPlayers[standbyIndex].playerInformation.SetActive(false);
					standbyPlayers[standbyIndex].accepting.SetActive(true);
					standbyPlayers[standbyIndex].icon = null;
				}
			}
		}

		/// <summary>
		/// エモティコンを表示
		/// </summary>
		/// <param name="_playerId">プレイヤーID</param>
		/// <param name="_emoticon">絵文字</param>
		public void ShowEmoticon(int _playerId, EmoticonUIView _emoticon)
		{
			for(int playerIndex = 0; playerIndex < STANDBY_MAX_PLAYER_COUNT; ++playerIndex)
			{
				if(standbyPlayers[playerIndex].playerId == _playerId)
				{
					// The balloon's EmoticonBalloonUIView takes over _emoticon and plays it; a
					// balloon without that component is skipped.
					EmoticonBalloonUIView emoticonSetup = standbyPlayers[playerIndex].balloon.GetComponent<EmoticonBalloonUIView>();
					if(emoticonSetup != null) {
						emoticonSetup.AddEmoticon(_emoticon);
					}
				}
			}
		}

		/// <summary>
		/// start ボタン
		/// </summary>
		/// <param name="_playerId">プレイヤーID</param>
		/// <param name="_key">キー</param>
		public void UpdateStartButton(int _playerId, string _key)
		{
			if(standbyPlayers == null) {
				return;
			}

			for(int i = 0; i < STANDBY_MAX_PLAYER_COUNT; ++i) {
				if(standbyPlayers[i].playerId == _playerId) {
					// Only an update for the local player changes the button; other players affect
					// only their seat's ready icon below.
					if(_playerId == GameManager.GetPlayer().playerId)
					{
						if(textStartButton != null) {
							textStartButton.text = I18n.Instance.t( _key, "connectbattle" );
							textStartButton.SetColor(colorStyleC);
						}

						if(startButton != null)
						{
							// ボタン活性化
							startButton.interactable = true;
							// ボタンのイメージを活性化のものに変更
							startButton.image.sprite = spriteEnableButton;
						}

						// 準備完了時は非活性に戻す
						if(_key.Equals("ready"))
						{
							// With key "ready", the button enabled just above is disabled again
							// with the disabled sprite and the label turns STYLE_E; any other key
							// leaves it enabled.
							if(startButton != null)
							{
								// ボタン非活性化
								startButton.interactable = false;
								// ボタンのイメージを非活性のものに変更
								startButton.image.sprite = spriteDisableButton;
							}
							if(textStartButton != null) {
								textStartButton.SetColor(colorStyleE);
							}
						}
					}

					// 待機レディアイコン明るさ
					if(standbyPlayers[i].ready != null) {
						// The ready icon is shown only for key "ready" and hidden for any other
						// key.
						standbyPlayers[i].ready.SetActive(false);
						if(_key.Equals("ready")) {
							standbyPlayers[i].ready.SetActive(true);
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// レディアイコンを更新
		/// </summary>
		/// <param name="_playerId">プレイヤーID</param>
		/// <param name="_isReady">レディフラグ</param>
		public void UpdateReadyIcon(int _playerId, bool _isReady)
		{
			if(standbyPlayers == null) {
				return;
			}

			for(int i = 0; i < STANDBY_MAX_PLAYER_COUNT; ++i) {
				// レディアイコン
				if(standbyPlayers[i].playerId == _playerId) {
					// 待機レディ明るさ
					if(standbyPlayers[i].ready != null) {
						// Unlike UpdateStartButton, this sets the icon straight from the flag and
						// never touches the button.
						standbyPlayers[i].ready.SetActive(_isReady);
					}
					break;
				}
			}
		}

		/// <summary>
		/// マルチスタートまでのカウントダウンを更新
		/// </summary>
		/// <param name="_time"></param>
		public void UpdateRemainingTimeUpToStart(string _time)
		{
			// _time is inserted into the localized until_start format string as its only argument.
			textTimeRemaining.text = string.Format(I18n.Instance.t("until_start", "connectbattle"), _time);
		}

		/// <summary>
		/// Per-seat references wired in the inspector; icon and playerId are runtime state hidden
		/// from it, with playerId reset in Awake and both set by AddPlayer and RemovePlayer.
		/// </summary>
		[Serializable]
		public class StandbyPlayer
		{
			[SerializeField]
			public GameObject							ready;			// レディアイコン
			[SerializeField]
			public I18nText						textPlayerLevel;		// Lv表示
			[SerializeField]
			public StyledText						textPlayerName;		// ユーザー名表示
			[SerializeField]
			public Transform						iconEmitter;	// アイコン配置
			[HideInInspector]
			public AvatarIcon						icon;
			[HideInInspector]
			public int								playerId;		// プレイヤーID
			[SerializeField]
			public GameObject						balloon;		// 吹き出し
			[SerializeField]
			public GameObject						accepting;		// 受付中UI
			[SerializeField]
			public GameObject						playerInformation;	// ユーザー情報UI
		}
	}
}
