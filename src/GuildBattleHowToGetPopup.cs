/*
 * Explains how to get guild battle points, or why a battle cannot start, choosing the message and
 * buttons by a Type value. Show builds the contents first and then parents the popup.
 * SetSupportSkillAction can be called afterwards, because the support-skill buttons read the
 * stored callback only when tapped. The AP and character types keep only the support-skill button,
 * which closes the popup and runs that callback. The SP types keep the arena and quest buttons,
 * which load those scenes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	//============================
	// Classes
	//============================
	public class GuildBattleHowToGetPopup : Popup {
		/// <summary>
		/// Selects the message key and button set in SetContents; AP, NOT_ENOUGH_AP and both
		/// character types share one layout, while SP and NOT_ENOUGH_SP share the other.
		/// </summary>
		public enum Type {
			AP,
			SP,
			NOT_ENOUGH_AP,
			NOT_ENOUGH_SP,
			NO_USABLE_CHARACTER,
			NO_USABLE_CHARACTERS,
		}

		//============================
		// Private variables
		//============================
		private System.Action supportSkillAction;

		public static GuildBattleHowToGetPopup Show(Transform _parent, Type _type) {
			GuildBattleHowToGetPopup popup = Popup.Create(520f, 390f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildBattleHowToGetPopup>();
			}, false) as GuildBattleHowToGetPopup;
			popup.SetContents(_type);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents(Type _type) {
			GameObject obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Popup/GuildBattleHowToGet"));
			obj.transform.SetParent(contents.transform, false);
			I18nText message = obj.transform.Find("Message").GetComponent<I18nText>();
			// A value outside these cases leaves the prefab's message and all three buttons as
			// they are, with no listeners added.
			switch (_type) {
				case Type.AP:
					message.SetText("guild_battle_how_to_get_ap", string.Empty, null);
					obj.transform.Find("ButtonArena").gameObject.SetActive(false);
					obj.transform.Find("ButtonQuest").gameObject.SetActive(false);
					var beginButton = obj.transform.Find("ButtonSupportSkill").GetComponent<Button>();
					beginButton.onClick.AddListener(() => {
						SoundPlayer.Instance.PlayButtonOK();
						Hide();
						if (supportSkillAction != null) {
							supportSkillAction();
						}
					});
					break;
				case Type.SP:
					message.SetText("guild_battle_how_to_get_sp", string.Empty, null);
					
					var arenaButtonSP = obj.transform.Find("ButtonArena").GetComponent<Button>();
					arenaButtonSP.onClick.AddListener(() => {
						SoundPlayer.Instance.PlayButtonOK();
						// The arena and quest buttons load a scene without calling Hide first.
						SceneManager.Instance.LoadScene(SceneManager.SceneId.ARENA);
					});

					var questMapButton = obj.transform.Find("ButtonQuest").GetComponent<Button>();
					questMapButton.onClick.AddListener(() => {
						SoundPlayer.Instance.PlayButtonOK();
						SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP);
					});
					obj.transform.Find("ButtonSupportSkill").gameObject.SetActive(false);

					break;
				case Type.NOT_ENOUGH_AP:
					// Same layout as AP, with only the message key changed.
					message.SetText("message_not_enough_action_point", string.Empty, null);
					obj.transform.Find("ButtonArena").gameObject.SetActive(false);
					obj.transform.Find("ButtonQuest").gameObject.SetActive(false);
					var beginButtonNoAp = obj.transform.Find("ButtonSupportSkill").GetComponent<Button>();
					beginButtonNoAp.onClick.AddListener(() => {
						SoundPlayer.Instance.PlayButtonOK();
						Hide();
						if (supportSkillAction != null) {
							supportSkillAction();
						}
					});
					break;
				case Type.NOT_ENOUGH_SP:
					message.SetText("message_not_enough_skill_point", string.Empty, null);
					var arenaButtonNoSp = obj.transform.Find("ButtonArena").GetComponent<Button>();
					arenaButtonNoSp.onClick.AddListener(() => {
						SoundPlayer.Instance.PlayButtonOK();
						SceneManager.Instance.LoadScene(SceneManager.SceneId.ARENA);
					});

					var questMapButtonNoSp = obj.transform.Find("ButtonQuest").GetComponent<Button>();
					questMapButtonNoSp.onClick.AddListener(() => {
						SoundPlayer.Instance.PlayButtonOK();
						SceneManager.Instance.LoadScene(SceneManager.SceneId.QUEST_MAP);
					});
					obj.transform.Find("ButtonSupportSkill").gameObject.SetActive(false);	// 未使用
					break;
				// Both character cases also reuse the AP layout and differ only in their message
				// keys.
				case Type.NO_USABLE_CHARACTER:
					message.SetText("guild_battle_message_unusable_character", string.Empty, null);
					obj.transform.Find("ButtonArena").gameObject.SetActive(false);
					obj.transform.Find("ButtonQuest").gameObject.SetActive(false);
					var beginButtonNoCharacter = obj.transform.Find("ButtonSupportSkill").GetComponent<Button>();
					beginButtonNoCharacter.onClick.AddListener(() => {
						SoundPlayer.Instance.PlayButtonOK();
						Hide();
						if (supportSkillAction != null) {
							supportSkillAction();
						}
					});
					break;
				case Type.NO_USABLE_CHARACTERS:
					message.SetText("message_no_usable_characters", string.Empty, null);
					obj.transform.Find("ButtonArena").gameObject.SetActive(false);
					obj.transform.Find("ButtonQuest").gameObject.SetActive(false);
					var beginButtonNoCharacters = obj.transform.Find("ButtonSupportSkill").GetComponent<Button>();
					beginButtonNoCharacters.onClick.AddListener(() => {
						SoundPlayer.Instance.PlayButtonOK();
						Hide();
						if (supportSkillAction != null) {
							supportSkillAction();
						}
					});
					break;
			}
		}

		//============================
		// Set callback
		//============================
		public void SetSupportSkillAction(System.Action _action) {
			// Replaces any earlier callback; until it is set the field is null, and the
			// support-skill buttons only close the popup.
			supportSkillAction = _action;
		}

		/// <summary>
		/// Only closes; it does not run the support-skill callback, so a Hide from outside those
		/// buttons skips it.
		/// </summary>
		public override void Hide() {
			base.Hide();
		}
	}
}
