/*
 * Fills one battle-request entry from a dictionary of request data and wires its join button.
 * SetUp creates the creator's avatar icon and the boss character icon on first use and refreshes
 * them on later calls. It then writes the quest name, player name, elapsed time, first-clear
 * reward and difficulty stars. It keeps a copy of the dictionary for the click handler, which
 * re-checks the player's level, plays a sound, hands the copy to the chat window's requester and
 * closes the chat window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Saga
{
	public class ConnectBattleRequestUIView : MonoBehaviour
	{
		[SerializeField]
		private Transform	avatarIconEmitter;	// アバターアイコンの設置位置
		[SerializeField]
		private Text		textPlayerName;		// リクエスト主のプレイヤー名
		[SerializeField]
		private Text		textRequestTime;	// リクエストされた時間
		[SerializeField]
		private GameObject	bonusInformation;	// ダイヤ報酬情報コンテナ
		[SerializeField]
		private Transform	iconEmitter;		// ボスキャラアイコンの設置位置
		[SerializeField]
		private Text		textQuestName;		// クエスト名
		[SerializeField]
		private Transform	difficultyGauge;	// 難易度表示（A_01未使用）
		[SerializeField]
		private Text		textJewel;			// クジャクの羽の数
		[SerializeField]
		private Button		entryButton;		// 参加ボタン
		[SerializeField]
		private I18nText	textEntry;			// 参加ボタンに付随する文字
		[SerializeField]
		private GameObject	entryLock;			// ランクにロックされたときに表示するオブジェクト
		[SerializeField]
		private GameObject[] difficultyStars;	// 難易度表示（ベータ1）
		[SerializeField]
		private Sprite		spriteEnableButton;	// 選択可能なボタンの画像
		[SerializeField]
		private Sprite		spriteDisableButton;// 選択不可能なボタンの画像

		/// <summary>
		/// This is a shallow copy made in SetUp, so nested values such as from_first_time are still
		/// shared with the caller's dictionary.
		/// </summary>
		private Dictionary<string, object>	request;	// このビュー自身が保持しているリクエスト情報
		private AvatarIcon		icon;
		private CharacterRawIcon	characterIcon;

		private StyledText.COLORS	colorStyleC = StyledText.COLORS.STYLE_C;
		private StyledText.COLORS	colorStyleE = StyledText.COLORS.STYLE_E;

		// ========================================
		// public method

		public void SetUp( Dictionary<string, object> _request )
		{
			// Icons are created once and then updated in place, so calling SetUp again on the same
			// entry doesn't add more icons under the emitters.
			if( icon == null )
			{
				icon = AvatarHelper.CreateIcon(
					_request["creator_icon_id"].ToInt(),
					_request["creator_icon_frame_id"].ToInt(),
					0,
					null,
					null
				);

				if( icon != null )
				{
					icon.transform.localScale = new Vector3( 0.5f, 0.5f, 0.5f );
					icon.transform.SetParent( avatarIconEmitter, false );
				}
			}
			else
			{
				icon.SetFaceImage( _request["creator_icon_id"].ToInt() );
				icon.SetFrameImage( _request["creator_icon_frame_id"].ToInt() );
			}

			// The boss is built as a Character from four request fields so the regular character
			// icon can draw it.
			Character	bossCharacter = Character.Create(
				new Dictionary<string,object>()
				{
					{"character_id",	_request["boss_character_id"].ToInt()},
					{"star",			_request["boss_star"].ToInt()},
					{"level",			_request["boss_level"].ToInt()},
					{"grade",			_request["boss_grade"].ToInt()},
				}
			);
			if( characterIcon == null )
			{
				characterIcon = CharacterHelper.CreateIcon( bossCharacter, CharacterRawIcon.DefineParts.SIMPLE_ICON );
				if( characterIcon != null )
				{
					characterIcon.ChangeScale( 0.9f );
					characterIcon.gameObject.transform.SetParent( iconEmitter, false );
				}
			}
			else
			{
				characterIcon.Initialize( bossCharacter, CharacterRawIcon.DefineParts.SIMPLE_ICON );
			}

			// クエスト名
			textQuestName.text = string.Empty;
			// The quest name stays empty when resources_id is missing. Otherwise it is looked up
			// as event_top_<id> in event_data, so id 12 gives event_top_12.
			if( _request.ContainsKey( "resources_id" ) == true )
			{
				textQuestName.text = I18n.Instance.t( string.Format( "event_top_{0}", _request["resources_id"].ToInt() ), "event_data" );
			}

			// プレイヤー名
			textPlayerName.text = _request["creator_player_name"].ToString();

			// リクエスト経過時間の表示
			textRequestTime.text = TimeUtil.SecondsToStringTimeAgo( _request["room_elapsed_at"].ToLong(), false );
			// y -235 is the position used while the bonus row is visible; each branch below that
			// hides the bonus moves the label up to -205.
			textRequestTime.transform.localPosition = new Vector3( 555f, -235f, 0 );

			// 初回クリア報酬情報の表示
			bonusInformation.SetActive( true );
			Dictionary<string, object>	bonusInfo = _request["from_first_time"] as Dictionary<string, object>;
			if( bonusInfo != null )
			{
				textJewel.text = bonusInfo["gem"].ToString();
				if( System.Convert.ToBoolean( bonusInfo["is_valid"] ) == false )
				{
					bonusInformation.SetActive( false );
					textRequestTime.transform.localPosition = new Vector3( 555f, -205f, 0 );
				}
			}
			else
			{
				bonusInformation.SetActive( false );
				textRequestTime.transform.localPosition = new Vector3( 555f, -205f, 0 );
			}

			// 難易度星表示
			for( int i=0; i < difficultyStars.Length; i++ )
			{
				GameObject	go = difficultyStars[i];
				if( go != null )
				{
					// Stars whose index is below difficulty are shown, so difficulty 3 lights the
					// first three; null slots in the array are skipped.
					if( i < _request["difficulty"].ToInt() )
					{
						go.SetActive( true );
					}
					else
					{
						go.SetActive( false );
					}
				}
			}

			// このデータ自身をコピーする
			this.request = new Dictionary<string, object>( _request );

			// lockLevel is captured by the click handler below, which compares it with the
			// player's level again at click time instead of relying on the button state set here.
			int	lockLevel = _request["unlock_level"].ToInt();
			Image	buttonImage = this.entryButton.GetComponent<Image>();
			if( GameManager.GetPlayer().level < lockLevel )
			{
				if( buttonImage != null )
				{
					buttonImage.sprite = this.spriteDisableButton;
				}

				this.textEntry.SetColor( this.colorStyleE );
				this.entryLock.SetActive( true );
			}
			else
			{
				if( buttonImage != null )
				{
					buttonImage.sprite = this.spriteEnableButton;
				}

				this.textEntry.SetColor( this.colorStyleC );
				this.entryLock.SetActive( false );
			}
			// Old listeners are cleared first so a reused entry fires only the handler for its
			// latest request.
			this.entryButton.onClick.RemoveAllListeners();
			this.entryButton.onClick.AddListener
			(
				delegate()
				{
					if( GameManager.GetPlayer().level < lockLevel )
					{
						MessageBox.Show(
							string.Format( I18n.Instance.t( "event_level_limit", string.Empty ), lockLevel ),
							null, null, TextAnchor.MiddleCenter, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT );
						return;
					}

					SoundPlayer.Instance.PlayButtonOK();
					ConnectBattleRequester	requester;

					// If no requester is returned the join is skipped, but the chat window is
					// still closed.
					requester = ChatRoot.Instance.ChatWindow.GetConnectBattleRequester();
					if( requester != null )
					{
						requester.RequestConnectBattleJoin( this.request );
					}

					ChatRoot.Instance.ChatWindow.CloseChatWindow();
				}
			);
		}
	}
}
