/*
 * Builds a button list of the options for one guild setting. GetOptions turns the type into value
 * and label pairs, taken from an enum's values with localized keys or from the available locale
 * codes. Initilize makes a button for each pair from the hidden template. Tapping one reports the
 * value and label through the action, then calls the hide action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// ギルドの設定項目 (活動頻度・活動時間・チャット・加入方式・地域・言語) を1つ選ぶ一覧。
	/// 選んだ値と表示名をアクションで返し、ポップアップを閉じる。
	/// </summary>
	public class GuildSettingParamUIView : MonoBehaviour
	{
		public enum TYPE
		{
			ACTIVITY,
			PLAY_PEAK,
			CHAT,
			JOIN_RULE,
			TERRAIN,
			LOCALE_ID,
		}

		[SerializeField] private Transform content;
		[SerializeField] private Button itemTemplate;

		private UnityAction hideAction;

		public void SetHideAction(UnityAction _hideAction)
		{
			hideAction = _hideAction;
		}

		/// <summary>
		/// _num は今の値で、その行を選べない状態にする。_showNone なら言語に「指定なし」(0) を加える。
		/// </summary>
		public void Initilize(TYPE _type, UnityAction<int, string> _action, int _num, bool _showNone = false)
		{
			itemTemplate.gameObject.SetActive(false);
			foreach (var option in GetOptions(_type, _showNone))
			{
				// Copied into locals for each option so each click closure reports its own pair.
				int value = option.Key;
				string label = option.Value;
				var item = Instantiate(itemTemplate.gameObject).GetComponent<Button>();
				item.transform.SetParent(content, false);
				item.gameObject.SetActive(true);
				item.GetComponentInChildren<Text>().text = label;
				// If _num matches no option, every button stays enabled.
				item.interactable = value != _num;
				item.onClick.AddListener(() =>
				{
					SoundPlayer.Instance.PlayButtonOK();
					_action(value, label);
					if (hideAction != null)
					{
						hideAction();
					}
				});
			}
		}

		/// <summary>選べる値と表示名</summary>
		private static List<KeyValuePair<int, string>> GetOptions(TYPE _type, bool _showNone)
		{
			var options = new List<KeyValuePair<int, string>>();
			switch (_type)
			{
				case TYPE.ACTIVITY:
					// The value is padded to two digits: an ACTIVITY value of 3 gives the key
					// "guild_activity_03".
					AddEnumOptions<GuildConst.ACTIVITY>(options, "guild_activity_{0:D2}");
					break;
				case TYPE.PLAY_PEAK:
					AddEnumOptions<GuildConst.PLAY_PEAK>(options, "guild_play_peak_{0:D2}");
					break;
				case TYPE.CHAT:
					AddEnumOptions<GuildConst.CHAT>(options, "guild_chat_{0:D2}");
					break;
				case TYPE.JOIN_RULE:
					AddEnumOptions<GuildConst.JOIN_RULE>(options, "guild_join_rule_{0:D2}");
					break;
				case TYPE.TERRAIN:
					AddEnumOptions<GuildConst.TERRAIN>(options, "terrain_region_{0:D2}");
					break;
				case TYPE.LOCALE_ID:
					// Locale 0 comes first only when _showNone is set; the rest follow the order
					// of AvailableLocaleCodeList.
					if (_showNone)
					{
						// 一覧に無い ID は「指定なし」と表示される
						options.Add(new KeyValuePair<int, string>(0, I18n.Instance.GetTextFromLocaleId(0)));
					}
					foreach (string localeCode in I18n.AvailableLocaleCodeList)
					{
						int localeId = I18n.ConvertLocaleCodeToLocaleId(localeCode);
						options.Add(new KeyValuePair<int, string>(localeId, I18n.Instance.GetTextFromLocaleId(localeId)));
					}
					break;
			}
			return options;
		}

		private static void AddEnumOptions<T>(List<KeyValuePair<int, string>> _options, string _keyFormat) where T : struct
		{
			foreach (var value in Enum.GetValues(typeof(T)))
			{
				// The cast unboxes the enum value, so it works only for enums whose underlying
				// type is int.
				int num = (int)value;
				_options.Add(new KeyValuePair<int, string>(num, I18n.Instance.t(string.Format(_keyFormat, num), "guild")));
			}
		}
	}
}
