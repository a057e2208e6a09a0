using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// Body of the guild battle party pop-up: the player, the guild role, the party's characters
	/// and one optional action button.
	/// </summary>
	public class OtherPlayerGuildBattlePartyInformationUIView : MonoBehaviour
	{
		[SerializeField]
		private StyledText textPlayerName;
		[SerializeField]
		private StyledText textRole;
		[SerializeField]
		private StyledText textTotalPower;
		[SerializeField]
		private Transform iconEmitter;
		[SerializeField]
		private Button actionButton;
		[SerializeField]
		private Text actionButtonText;

		/// <summary>
		/// The button shows only when text and action are given; pressing it runs the action and
		/// closes the pop-up.
		/// </summary>
		public void SetGuildBattleInformation(OtherPlayerPartyInformationPopup _popup, OtherPlayer _otherPlayer, GuildConst.ROLE _role, Dictionary<string, object> _data, bool _isOwnGuildMember, string _buttonText, System.Action _buttonAction)
		{
			textPlayerName.text = _otherPlayer.name;
			textRole.text = _isOwnGuildMember ? I18n.Instance.t("guild_role_" + (int)_role, "guild") : string.Empty;
			textTotalPower.text = Utility.GetTableData(_data, "total_power", 0).ToString();

			var characters = Utility.GetTableData<List<object>>(_data, "characters", null);
			if (characters != null)
			{
				foreach (var value in characters)
				{
					var characterData = value as Dictionary<string, object>;
					if (characterData == null)
					{
						continue;
					}
					CharacterRawIcon icon = CharacterHelper.CreateIcon(Character.Create(characterData), CharacterRawIcon.DefineParts.SIMPLE_STAR_ICON);
					if (icon != null)
					{
						icon.transform.SetParent(iconEmitter, false);
					}
				}
			}

			bool hasButton = !string.IsNullOrEmpty(_buttonText) && _buttonAction != null;
			actionButton.gameObject.SetActive(hasButton);
			if (hasButton)
			{
				actionButtonText.text = _buttonText;
				actionButton.onClick.AddListener(() =>
				{
					SoundPlayer.Instance.PlayButtonOK();
					_buttonAction();
					_popup.Hide();
				});
			}
		}
	}
}
