/*
 * InputField that strips UTF-16 surrogate pairs (characters above U+FFFF) from the on-screen
 * keyboard text on every LateUpdate and on deselect, and calls beginDeselect before deselection is
 * handled.
 */
using System;
using System.Text.RegularExpressions;
using Saga;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Saga
{
	public class CustomInputField : InputField
	{
		public static string	REGEX_PATTERN = @"[\uD800-\uDBFF][\uDC00-\uDFFF]";

		public Action			beginDeselect;

		private string			initialText	= string.Empty;

		public override void OnSelect( BaseEventData eventData )
		{
			// 編集中の文字を一時保存
			initialText = text;
			base.OnSelect( eventData );
		}

		protected override void LateUpdate()
		{
			// Stripping runs before base.LateUpdate, so the base update reads the already cleaned
			// keyboard text.
			ReplaceText();
			base.LateUpdate();
		}

		public override void OnDeselect( BaseEventData eventData )
		{
			if (beginDeselect != null) {
				beginDeselect();
			}
			ReplaceText();
			base.OnDeselect( eventData );
		}


		/** 文字置き換え */
		private void ReplaceText()
		{
			// m_Keyboard is null when no touch keyboard is open; the IsMatch check leaves text
			// without surrogate pairs untouched.
			if( m_Keyboard != null && Regex.IsMatch( m_Keyboard.text, REGEX_PATTERN ) ){
				m_Keyboard.text = Regex.Replace( m_Keyboard.text, REGEX_PATTERN, string.Empty );
			}
		}
	}
}
