/*
 * Turns a status notification's state code into a localized ban message and shows it in a message
 * box whose OK button quits the application. It returns whether such a box was shown. Code 111
 * adds the remaining time; codes 112 and 113 use one fixed text.
 */
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// アカウントに対する BAN 処理
	/// </summary>
	public class AccountBanMessage {
		#region Constants

		private const string TEXT_FILE_NAME = "start";

		#endregion

		#region Public methods

		/// <summary>
		/// アカウント BAN のメッセージをメッセージボックスを出して表示する
		/// </summary>
		/// <param name="_msg">ステータス通知メッセージ</param>
		/// <returns>BAN によりゲームの進行を止めたか</returns>
		public static bool Show( IMessage _msg ) {
			bool blocked = false;
			string text = null;
			switch( _msg.StateCode ) {
			case 111:
				// Without "remain_limit_time", code 111 shows nothing and returns false.
				if ( _msg.MessageData.ContainsKey( "remain_limit_time" ) ) {
					text = string.Format( I18n.Instance.t( "system_ban_limit", TEXT_FILE_NAME ), SecondsToStringTimeRemaining( Extensions.ToLong( _msg.MessageData[ "remain_limit_time" ] ) ) );
				}
				break;
			case 112:
			case 113:
				text = I18n.Instance.t( "system_ban", TEXT_FILE_NAME );
				break;
			}
			// Other codes, or an empty translation, leave the text empty, so no box is shown.
			if ( !string.IsNullOrEmpty( text ) ) {
				MessageBox.Show( text, ( _sender, _result ) => { Application.Quit(); }, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT );
				blocked = true;
			}
			return blocked;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Uses the largest unit that fits and truncates: 5400 seconds is below a day, so it shows
		/// 1 hour; 59 seconds shows 0 minutes.
		/// </summary>
		private static string SecondsToStringTimeRemaining( long _second ) {
			string text = string.Empty;
			if ( _second < 3600 ) {
				text = string.Format
				( 
					I18n.Instance.t( "minutes_remain", TEXT_FILE_NAME ),
					_second / 60 
				);
			} 
			else if ( _second < 60 * 60 * 24 ) {
				text = string.Format
				( 
					I18n.Instance.t( "hours_remain", TEXT_FILE_NAME ),
					_second / 3600 
				);
			} 
			else {
				text = string.Format
				( 
					I18n.Instance.t( "days_remain", TEXT_FILE_NAME ),
					_second / 86400 
				);
			}
			return text;
		}

		#endregion
	}
}
