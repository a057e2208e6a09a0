/*
 * Shows a styled battle message and hides its own GameObject once an elapsed-time counter reaches
 * endTime. Show stores the text, colour and starting elapsed time through SetLog, then activates
 * the object so Update starts counting.
 */
using UnityEngine;

namespace Saga
{
	public class BattleLogUIView : MonoBehaviour
	{
		[SerializeField]
		private StyledText	textLog;		// ベータ1で使用

		// このビュー内で保持する変数のキャッシュ
		private float	time;
		private float	endTime = 3.0f;
		private StyledText.COLORS	textColor = StyledText.COLORS.STYLE_E;

		// ========================================
		// main loop
		private void Update()
		{
			time += Time.deltaTime;
			if( time >= this.endTime )
			{
				time = 0;
				this.gameObject.SetActive( false );
				return;
			}
		}

		// ========================================
		// interface method
		public void Show( string _message, float _time, StyledText.COLORS _color )
		{
			textColor = _color;
			SetLog( _message, _time, textColor );

			this.gameObject.SetActive( true );
		}

		public void SetLog( string _message, float _time, StyledText.COLORS _color )
		{
			// _time is the starting elapsed value, not a duration. With endTime at 3, passing 0
			// shows the message for 3 seconds and passing 2.5 shows it for half a second.
			this.time = _time;
			textColor = _color;
			textLog.SetColor( textColor );
			textLog.text = _message;
		}

		public string GetLog()
		{
			return this.textLog.text;
		}

		public float GetTime()
		{
			return this.time;
		}

		public StyledText.COLORS GetColor()
		{
			return this.textColor;
		}

		public bool IsShow()
		{
			return this.gameObject.activeSelf;
		}
	}
}
