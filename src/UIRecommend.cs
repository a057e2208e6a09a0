/*
 * Fills a popup with a title, an unlock message, a body and button labels chosen by a
 * RecommendPopup.Type and a parameter dictionary, and shows a single, double or three-way button
 * group to match. Initilize sets the texts and layout. Callers then register callbacks through the
 * Set…Action methods, since hiding and button handling do nothing without them. Some texts come
 * from coroutines that ask I18n to load a file and poll every frame until it is loaded, so those
 * labels can appear frames after Initilize returns. Every button press goes through
 * OnPressedButton, which runs the stored callback, plays the OK sound and then usually hides the
 * popup through hideAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
public class UIRecommend : MonoBehaviour 
{
	/// <summary>
	/// Selects which stored callback OnPressedButton runs: OK comes from OnOk, LEFT and RIGHT from
	/// the three-way choice group's handlers.
	/// </summary>
	public enum PRESSEDBUTTON 
	{
		OK,
		LEFT,
		RIGHT,
	}
	
	[SerializeField]
	private Text				textTitle;
	[SerializeField]
	private Text				textUnlockBody;
	[SerializeField]
	private Text				textBody;
	[SerializeField]
	private Text				textSingleOKButton; // シングルボタンの文
	[SerializeField]
	private Text				textOKButton;       // OKボタンの文
	[SerializeField]
	private Text				textCancelButton;   // キャンセルボタンの文
	[SerializeField]
	private Text				textLeftButton;     // 左ボタンの文
	[SerializeField]
	private Text				textRightButton;    // 右ボタンの文

	[SerializeField]
	private StyledText			stTitle;

	/// <summary>
	/// Shown only when textUnlockBody ends up non-empty after the type switch, so only the
	/// PLAYER_LEVEL case with a "player_level" parameter makes it visible.
	/// </summary>
	[SerializeField]
	private GameObject			unlockMessage;		// 解放メッセージ
	/// <summary>
	/// The EnableButton… helpers keep exactly one of these three groups active. Types whose case
	/// calls none of them leave the groups as the prefab or an earlier call set them.
	/// </summary>
	[SerializeField]
	private GameObject			buttonSingle;		// ボタンのグループ
	[SerializeField]
	private GameObject			buttonDouble;		// ボタングループ2個
	[SerializeField]
	private GameObject			buttonChoice;		// ボタングループ3個

	/// <summary>
	/// These are switched on or off by the _isEnabled flag of SetOnLeftAction and SetOnRightAction.
	/// </summary>
	[SerializeField]
	private ToggleDisableButton	tdLeftButton;		// 左のボタン
	[SerializeField]
	private ToggleDisableButton	tdRightButton;		// 右のボタン

	/// <summary>
	/// Each of these holds at most one callback. The setters assign rather than combine, so a later
	/// call replaces an earlier one, and a null action means the press does nothing.
	/// </summary>
	private UnityAction			hideAction;
	private UnityAction			onOKAction;
	private UnityAction			onLeftAction;
	private UnityAction			onRightAction;
	
	/// <summary>
	/// Defaults to GEM until Initilize runs. OnPressedButton reads it to decide whether a press
	/// hides the popup.
	/// </summary>
	private RecommendPopup.Type type			= RecommendPopup.Type.GEM;
	
	/// <summary>
	/// Assumes _params is non-null for every type, because PLAYER_LEVEL and SHOP_LOCKED call
	/// ContainsKey on it and other cases index it.
	/// </summary>
	public		void	Initilize(RecommendPopup.Type _type, Dictionary<string, object> _params)
	{		
		// The OK and Cancel labels are reset here before the switch so that individual cases can
		// overwrite them afterwards. Moving this below the switch would undo those overrides.
		textOKButton.text		= I18n.Instance.t("ok");
		textCancelButton.text	= I18n.Instance.t("cancel");

		type = _type;

		// Scratch reference reused by every case that resizes a button and by the body offset
		// adjustment after the switch.
		RectTransform	_rect	= null;
		
		switch (type) 
		{
			case RecommendPopup.Type.PLAYER_LEVEL:
			{
				if (_params.ContainsKey("title"))
				{
					// The body key is built from the parameter, e.g. title "gem_pack" gives
					// "shop_name_gem_pack", read from the "shop_data" file. If that file is
					// already loaded, the coroutine sets the text before its first yield.
					// Otherwise it does so on a later frame and fixes the body's visibility
					// itself.
					StartCoroutine(SetTextBodyByKey("shop_name_" + _params["title"], "shop_data"));
				}

				if (_params.ContainsKey("player_level"))
				{
					// Putting text here is what activates unlockMessage further down. The title
					// text is only requested asynchronously, so it plays no part in that check.
					textUnlockBody.text = string.Format(I18n.Instance.t("unlock_with_player_level"), _params["player_level"].ToInt());
				}
				
				EnableButtonSingle();
			}
			break;
			case RecommendPopup.Type.MANA:
			{				
				textBody.text				= I18n.Instance.t("confirm_not_enough_mana");
				// The two-button OK label is repurposed as a shop button, overriding the "ok" text
				// set at the top.
				textOKButton.text			= I18n.Instance.t("btn_shop");

				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GEM:
			{
				textBody.text				= I18n.Instance.t("confirm_purchase_gem");
				textOKButton.text			= I18n.Instance.t("buy");

				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.CRYSTAL:
			{
				textBody.text				= I18n.Instance.t("confirm_purchase_crystal");
				textOKButton.text			= I18n.Instance.t("buy");

				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.CONFIRM_EXCHANGE_CRYSTAL:
			{
				textBody.text				= I18n.Instance.t("confirm_exchange_crystal");

				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.SHOP_CLOSE:
			{				
				// Only the body text is set. The button groups are left untouched, and the body
				// stays hidden until the "shop" file loads and the coroutine reactivates it.
				StartCoroutine(SetTextBodyByKey("close_shop_message", "shop"));
			}
			break;
			case RecommendPopup.Type.LIMIT_ITEM:
			{				
				// This and the other message-only cases call no EnableButton… helper, so they rely
				// on the button group already active in the prefab.
				textBody.text				= I18n.Instance.t("message_limit_item");
			}
			break;
			case RecommendPopup.Type.LIMIT_GEM:
			{				
				textBody.text				= I18n.Instance.t("message_limit_gem");
			}
			break;
			case RecommendPopup.Type.LIMIT_STAMINA:
			{				
				textBody.text				= I18n.Instance.t("message_limit_stamina");
			}
			break;
			case RecommendPopup.Type.LIMIT_STAMINA_TRESURE:
			{				
				textBody.text				= I18n.Instance.t("tower_tresure_stamina_limit");
			}
			break;
			case RecommendPopup.Type.LIMIT_EQUIPMENT:
			{				
				textBody.text				= I18n.Instance.t("message_limit_equipment");
				
				EnableButtonDouble();
				// Registers the OK behaviour inside Initilize. A caller that calls SetOnOKAction
				// afterwards replaces this scene change.
				SetOnOKAction(() => 
				{
					SceneManager.Instance.LoadScene(SceneManager.SceneId.BLACKSMITH);
				});
			}
			break;
			case RecommendPopup.Type.STAMINA_NOT_ENOUGH:
			{				
				textBody.text				= I18n.Instance.t("message_stamina_not_enough");
				
				EnableButtonDouble();
				// Set after EnableButtonDouble, like other label overrides. OnPressedButton also
				// leaves this type's popup open after a press.
				textOKButton.text = I18n.Instance.t("buy");
			}
			break;
			case RecommendPopup.Type.TOKEN:
			{				
				textBody.text				= I18n.Instance.t("message_token_not_enough");
				
				EnableButtonSingle();
			}
			break;
			case RecommendPopup.Type.AMOUNT:
			{
                textBody.text				= I18n.Instance.t("message_limit_item_cannot_buy");
				
				EnableButtonSingle();
			}
			break;
			case RecommendPopup.Type.CANCEL_EDIT_AVATAR:
			{
				textBody.text				= I18n.Instance.t("cancel_edit_avatar");
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_JOIN_REQUEST:
			{
				textBody.text				= I18n.Instance.t("confirm_join_request", "guild");
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_CANCEL_JOIN_REQUEST:
			{
				textBody.text				= I18n.Instance.t("confirm_cancel_join_request", "guild");
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_CANNOT_JOIN_WITH_MAX:
			{
				textBody.text				= I18n.Instance.t("message_cannot_join_request_with_member_max", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_CANNOT_APPROVE_WITH_MAX:
			{
				textBody.text				= I18n.Instance.t("message_cannot_approve_with_member_max", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_INVITE_ONLY:
			{
				textBody.text				= I18n.Instance.t("message_cannot_join_request_with_invitation_only", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_CANNOT_JOIN_WITH_MASTER:
			{
				textBody.text				= I18n.Instance.t("message_cannot_join_request_with_master", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_JOINED:
			{
				// The "guild_name" key must be present in _params, because only a null value falls
				// back to an empty string. The localized text is a format string taking the name
				// as {0}.
				textBody.text				= string.Format(I18n.Instance.t("message_joined_with_name", "guild"), _params["guild_name"] != null ? _params["guild_name"].ToString() : string.Empty);
			}
			break;
			case RecommendPopup.Type.GUILD_JOIN_REQUESTED:
			{
				textBody.text				= string.Format(I18n.Instance.t("message_join_requested_with_name", "guild"), _params["guild_name"] != null ? _params["guild_name"].ToString() : string.Empty);
			}
			break;
			case RecommendPopup.Type.GUILD_LEFT_DONE:
			{
				textBody.text				= I18n.Instance.t("message_left_done", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_LEFT_FOR_MASTER:
			{
				textBody.text				= I18n.Instance.t("message_left_for_master", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_LEFT:
			{
				textBody.text				= I18n.Instance.t("confirm_left_guild", "guild");
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_CREATE:
			{
				textBody.text				= I18n.Instance.t("message_create_guild", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_BREAK_UP_ONLY_MASTER:
			{
				textBody.text				= I18n.Instance.t("message_break_up_only_master", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_CHANGE_ONLY_MASTER:
			{
				textBody.text				= I18n.Instance.t("message_change_only_master", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_CHANGE_OVER_SUB_MASTER:
			{
				textBody.text				= I18n.Instance.t("message_change_over_sub_master", string.Empty);
			}
			break;
			case RecommendPopup.Type.GUILD_CONFIRM_BREAK_UP:
			{
				textBody.text				= I18n.Instance.t("confirm_break_up", "guild");
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_CONFIRM_BREAK_UP_AGAIN:
			{
				textBody.text				= I18n.Instance.t("confirm_break_up_again", "guild");
				
				EnableButtonDouble();
				// Swaps the OK and Cancel buttons for this second confirmation, so the confirm
				// button sits where Cancel was on the first one.
				ReplaceEachPosition();
			}
			break;
			case RecommendPopup.Type.GUILD_BREAK_UP:
			{
				textBody.text				= I18n.Instance.t("message_break_up", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_CANCEL_ENROLL_PLAYER:
			{
				textBody.text				= string.Format(I18n.Instance.t("confirm_cancel_enroll_player", "guild"), _params["name"] != null ? _params["name"].ToString() : string.Empty);
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_APPROVE_ENROLL:
			{
				textBody.text				= string.Format(I18n.Instance.t("confirm_approve_enroll", "guild"), _params["name"] != null ? _params["name"].ToString() : string.Empty);
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_APPROVED_ENROLL:
			{
				textBody.text				= I18n.Instance.t("message_approved", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_CONFIRM_REMOVE_ROLE:
			{
				textBody.text				= string.Format(I18n.Instance.t("confirm_remove_role", "guild"), _params["name"] != null ? _params["name"].ToString() : string.Empty);
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_REMOVE_ROLE:
			{
				textBody.text				= I18n.Instance.t("message_remove_role", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_APPOINTMENT_ROLE:
			{
				textBody.text				= I18n.Instance.t("message_appointment_role", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_CHANGE_ROLE:
			{
				textBody.text				= I18n.Instance.t("message_changed_role", "guild");
			}
			break;
			case RecommendPopup.Type.ARE_YOU_SURE:
			{
				textBody.text				= I18n.Instance.t("confirm_are_you_sure", "guild");
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_CONFIRM_REMOVE_MEMBER:
			{
				textBody.text				= I18n.Instance.t("confirm_remove_member", "guild");
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_REMOVE_MEMBER:
			{
				textBody.text				= I18n.Instance.t("message_remove_member", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_CONFIRM_JOIN_REQUEST_WITH_CANCEL:
			{
				textBody.text				= string.Format(I18n.Instance.t("confirm_join_request_with_cancel_request", "guild"), _params["guild_name"] != null ? _params["guild_name"].ToString() : string.Empty);
				// Both the OK and Cancel labels are overridden, replacing the "ok"/"cancel"
				// defaults from the top of the method.
				textOKButton.text			= I18n.Instance.t("join_request_with_cancel", "guild");
				textCancelButton.text		= I18n.Instance.t("dont_join_request", "guild");

				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_CONFIRM_JOIN_REQUEST_WITH_LEFT:
			{
				textBody.text				= I18n.Instance.t("confirm_join_request_with_secession", "guild");
				textOKButton.text			= I18n.Instance.t("join_request_with_secession", "guild");
				textCancelButton.text		= I18n.Instance.t("dont_join_request", "guild");

				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_CONFIRM_CREATE_GUILD_WITH_CANCEL:
			{
				textBody.text				= I18n.Instance.t("confirm_create_guild_with_cancel_request", "guild");
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_CONFIRM_JOIN_GUILD_WITH_CANCEL:
			{
				textBody.text				= I18n.Instance.t("confirm_join_guild_with_cancel_request", "guild");
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_CONFIRM_LEFT_GUILD_AGAIN:
			{
				textBody.text				= I18n.Instance.t("confirm_left_guild_again", "guild");
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.GUILD_CHANGE_MASTER_TO_YOU:
			{
				textBody.text				= I18n.Instance.t("message_change_guild_master_to_you", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_CHANGE_MASTER_TO_OTHER:
			{
				textBody.text				= I18n.Instance.t("message_change_guild_master_to_other", "guild");
			}
			break;
			case RecommendPopup.Type.GUILD_CONFIRM_DELETE_WAITING_PLAYER:
			{
				textBody.text				= I18n.Instance.t("confirm_delete_waiting_player", "guild");
				
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.SHOP_LOCKED:
			{
				if (_params.ContainsKey("lock_message_key"))
				{
					// "textParams" must be a List<object>. It is turned into an array for
					// string.Format in SetTextBodyByKey. Without "lock_message_key" the body is
					// left with its existing text.
					object[] _textParams = null;
					if (_params.ContainsKey("textParams"))
					{
						List<object> _list = (List<object>)_params["textParams"];
						_textParams = _list.ToArray();
					}

					StartCoroutine(SetTextBodyByKey(_params["lock_message_key"].ToString(), "shop", _textParams));
				}
			}
			break;
			case RecommendPopup.Type.SEND_MESSAGE:
			{
				textBody.text				= I18n.Instance.t("message_send");
			}
			break;
			case RecommendPopup.Type.INVENTORY_NEED_5STAR:
			{
				textBody.text				= I18n.Instance.t("message_need_5star");
			}
			break;
			case RecommendPopup.Type.SOLD:
			{
				textBody.text				= I18n.Instance.t("message_sold");
			}
			break;
			case RecommendPopup.Type.SOLD_BLACKSMITH:
			{
				textBody.text				= I18n.Instance.t("message_sold");
			}
			break;
			case RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST:
			case RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST_PLUS:
			{
				// Shared by the normal and PLUS variants. Only the normal variant sets the title,
				// so the PLUS variant keeps whatever title text was already there.
				stTitle.SetColor(StyledText.COLORS.STYLE_F);
				if (type == RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST)
				{
					textTitle.text			= I18n.Instance.t("alert_not_enough_soul_crystals");
				}
				textBody.text					= I18n.Instance.t("message_go_to_character_quest");
				textSingleOKButton.text			= I18n.Instance.t("button_go_to_character_quest");
				

				// 230px
				_rect							= ((RectTransform)textSingleOKButton.transform.parent).GetComponent<RectTransform>();
				_rect.sizeDelta					= new Vector2(230, _rect.sizeDelta.y);
			}
			break;
			case RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST_OR_LOCKED_QUEST:
			case RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST_OR_LOCKED_QUEST_PLUS:
			{
				stTitle.SetColor(StyledText.COLORS.STYLE_F);
				if (type == RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST_OR_LOCKED_QUEST)
				{
					textTitle.text		= I18n.Instance.t("alert_not_enough_soul_crystals");
				}
				textBody.text				= I18n.Instance.t("message_go_to_character_quest_or_locked_quest");
				textLeftButton.text			= I18n.Instance.t("button_go_to_character_quest");
				
				// 230px
				_rect						= ((RectTransform)textLeftButton.transform.parent).GetComponent<RectTransform>();
				_rect.sizeDelta				= new Vector2(230, _rect.sizeDelta.y);

				textRightButton.text		= I18n.Instance.t("button_go_to_locked_quest");
				
				// 230px
				_rect						= ((RectTransform)textRightButton.transform.parent).GetComponent<RectTransform>();
				_rect.sizeDelta				= new Vector2(230, _rect.sizeDelta.y);

				// Three-way layout. OnPressedButton does not hide the popup for these two types,
				// so the caller's callbacks decide when it closes.
				EnableButtonChoice();
			}
			break;
			case RecommendPopup.Type.CHARA_GO_TO_SHOP:
			{
				stTitle.SetColor(StyledText.COLORS.STYLE_F);
				textTitle.text			= I18n.Instance.t("alert_not_enough_soul_crystals");
				textBody.text					= I18n.Instance.t("message_go_to_shop");
			}
			break;
			case RecommendPopup.Type.CHARA_DONT_OPEN_CHARACTER_QUEST:
			{
				textBody.text					= I18n.Instance.t("message_dont_open_character_quest");
			}
			break;
			case RecommendPopup.Type.CHARA_DONT_OPEN_LOCKED_QUEST:
			{
				textBody.text					= I18n.Instance.t("message_dont_open_locked_quest");
			}
			break;
			case RecommendPopup.Type.CHARA_EVOLUTION:
			{
				textBody.text					= I18n.Instance.t("release_confirm_message");
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.CHARA_GOTO_EVENT:
			{
				stTitle.SetColor(StyledText.COLORS.STYLE_F);
				textTitle.text			= I18n.Instance.t("alert_not_enough_soul_crystals");
				textBody.text					= I18n.Instance.t("message_go_to_character_event");
				textSingleOKButton.text			= I18n.Instance.t("button_go_to_character_event");

				// 230px
				_rect							= ((RectTransform)textSingleOKButton.transform.parent).GetComponent<RectTransform>();
				_rect.sizeDelta					= new Vector2(230, _rect.sizeDelta.y);
			}
			break;
			case RecommendPopup.Type.ARENA_INCREASES_OVER_TIME:
			{
				textBody.text					= I18n.Instance.t("message_increases_over_time");
			}
			break;
			case RecommendPopup.Type.RETRY_WITH_REMOVING_RENTED_CHARACTER:
			{
				textBody.text					= I18n.Instance.t("retry_with_removing_rented_character");
				EnableButtonDouble();
			}
			break;
			case RecommendPopup.Type.LOCKEDQUEST_GOTO_CHARAQUEST:
			{
				stTitle.SetColor(StyledText.COLORS.STYLE_F);
				textBody.text				= I18n.Instance.t("locked_quest_goto_character_quest");
				textSingleOKButton.text		= I18n.Instance.t("button_go_to_character_quest");
				
				// 230px
				_rect						= ((RectTransform)textSingleOKButton.transform.parent).GetComponent<RectTransform>();
				_rect.sizeDelta				= new Vector2(230, _rect.sizeDelta.y);
			}
			break;
			case RecommendPopup.Type.GACHA_ITEM_NOT_ENOUGH:
			{
				textBody.text				= string.Format(I18n.Instance.t("message_gacha_item_not_enough"), _params["item_name"] != null ? _params["item_name"].ToString() : string.Empty);
			}
			break;
			case RecommendPopup.Type.GACHA_TOKEN_NOT_ENOUGH:
			{
				textBody.text				= string.Format(I18n.Instance.t("message_gacha_token_not_enough"), _params["token_name"] != null ? _params["token_name"].ToString() : string.Empty);
			}
			break;
		}

		// Each text block is shown only when it has text. Bodies filled by coroutines may still be
		// empty here and are re-evaluated when their coroutine finishes.
		textTitle.gameObject.SetActive(textTitle.text != string.Empty);
		unlockMessage.gameObject.SetActive(textUnlockBody.text != string.Empty);
		textBody.gameObject.SetActive(textBody.text != string.Empty);
		// With no title and no unlock message, the body container's top edge is pinned 25 units
		// below its parent's top (offsetMax.y = -25) to take up the freed space. This is not
		// redone when a coroutine later fills the body.
		if (!textTitle.gameObject.activeSelf && !unlockMessage.gameObject.activeSelf)
		{
			_rect						= ((RectTransform)textBody.transform.parent).GetComponent<RectTransform>();
			_rect.offsetMax				= new Vector2(_rect.offsetMax.x, -25);
		}
	}

	/// <summary>
	/// Each of the three helpers activates one group and deactivates the other two.
	/// </summary>
	private void EnableButtonSingle()
	{
		buttonSingle.SetActive(true);
		buttonDouble.SetActive(false);
		buttonChoice.SetActive(false);
	}

	private void EnableButtonDouble()
	{
		buttonSingle.SetActive(false);
		buttonDouble.SetActive(true);
		buttonChoice.SetActive(false);
	}

	private void EnableButtonChoice()
	{
		buttonSingle.SetActive(false);
		buttonDouble.SetActive(false);
		buttonChoice.SetActive(true);
	}

	/// <summary>
	/// Swaps the local positions of the OK and Cancel buttons' parents. Calling it twice on the
	/// same instance restores the original layout.
	/// </summary>
	private void ReplaceEachPosition()
	{
		Vector3 temp						= textOKButton.transform.parent.localPosition;
		textOKButton.transform.parent.localPosition		= textCancelButton.transform.parent.localPosition;
		textCancelButton.transform.parent.localPosition	= temp;
	}

	/// <summary>
	/// The callback runs before the sound and before any hide, so a callback that itself hides or
	/// reinitialises the popup runs first. Called with no argument, it acts as OK.
	/// </summary>
	private void OnPressedButton(PRESSEDBUTTON _pressedButton = PRESSEDBUTTON.OK)
	{
		switch (_pressedButton) 
		{
			case PRESSEDBUTTON.OK:
			{
				if (onOKAction != null)
				{
					onOKAction();
				}
			}
			break;
			case PRESSEDBUTTON.LEFT:		
			{
				if (onLeftAction != null)
				{
					onLeftAction();
				}
				
			}
			break;
			case PRESSEDBUTTON.RIGHT:		
			{
				if (onRightAction != null)
				{
					onRightAction();
				}
			}
			break;
		}

		SoundPlayer.Instance.PlayButtonOK();

		// Decides whether a press hides the popup. STAMINA_NOT_ENOUGH and both quest-choice types
		// stay open, and every other type calls Hide.
		switch (type)
		{
			case RecommendPopup.Type.STAMINA_NOT_ENOUGH:
			{

			}
			break;
			case RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST_OR_LOCKED_QUEST:
			case RecommendPopup.Type.CHARA_GO_TO_CHARACTER_QUEST_OR_LOCKED_QUEST_PLUS:
			{
				// 押しても隠さない。
			}
			break;
			default:
			{
				Hide();
			}
			break;
		}
	}

	public		void	OnOk()
	{
		OnPressedButton(PRESSEDBUTTON.OK);
	}

	public		void	OnLeftButton()
	{
		OnPressedButton(PRESSEDBUTTON.LEFT);
	}

	public		void	OnRightButton()
	{
		OnPressedButton(PRESSEDBUTTON.RIGHT);
	}
	
	/// <summary>
	/// Closes without running any of the button callbacks and plays the cancel sound instead of the
	/// OK sound.
	/// </summary>
	public		void	OnClose()
	{
		Hide();
		SoundPlayer.Instance.PlayButtonCancel();
	}
	
	/// <summary>
	/// Hiding is delegated entirely to hideAction, so without SetHideAction neither OnClose nor a
	/// button press removes the popup.
	/// </summary>
	public		void	Hide()
	{
		if (hideAction != null)
		{
			hideAction();
		}
	}

	public		void	SetHideAction(UnityAction _action)
	{
		hideAction							= _action;
	}

	public		void	SetOnOKAction(UnityAction _action)
	{
		onOKAction							= _action;
	}

	/// <summary>
	/// _isEnabled is forwarded to the left ToggleDisableButton, so a caller can register an action
	/// while leaving the button disabled.
	/// </summary>
	public		void	SetOnLeftAction(UnityAction _action, bool _isEnabled = true)
	{
		onLeftAction						= _action;
		tdLeftButton.SetActive(_isEnabled);
	}

	public		void	SetOnRightAction(UnityAction _action, bool _isEnabled = true)
	{
		onRightAction						= _action;
		tdRightButton.SetActive(_isEnabled);
	}

	/// <summary>
	/// These public wrappers start the coroutines on this component, so callers can request
	/// asynchronously loaded labels after Initilize.
	/// </summary>
	public void StartSetTextOKButtonByKey(string _key, string _fileName)
	{
		StartCoroutine(SetTextOKButtonByKey(_key, _fileName));
	}

	public void StartSetTextLeftButtonByKey(string _key, string _fileName)
	{
		StartCoroutine(SetTextLeftButtonByKey(_key, _fileName));
	}
	
	public void StartSetTextRightButtonByKey(string _key, string _fileName)
	{
		StartCoroutine(SetTextRightButtonByKey(_key, _fileName));
	}
	
	public void StartSetTextBodyByKey(string _key, string _fileName, object[] _params = null)
	{
		StartCoroutine(SetTextBodyByKey(_key, _fileName, _params));
	}

	/// <summary>
	/// Requests the file, yields one frame at a time until I18n reports it loaded, then reads the
	/// key from that file. If the file never loads, the label is never set and the coroutine keeps
	/// running.
	/// </summary>
	IEnumerator SetTextOKButtonByKey(string _key, string _fileName)
	{
		I18n.Instance.Load(_fileName);
		while (!I18n.Instance.IsLoaded(_fileName))
		{
			yield return null;
		}
		textOKButton.text = I18n.Instance.t(_key, _fileName);
	}

	IEnumerator SetTextLeftButtonByKey(string _key, string _fileName)
	{
		I18n.Instance.Load(_fileName);
		while (!I18n.Instance.IsLoaded(_fileName))
		{
			yield return null;
		}
		textLeftButton.text = I18n.Instance.t(_key, _fileName);
	}

	IEnumerator SetTextRightButtonByKey(string _key, string _fileName)
	{
		I18n.Instance.Load(_fileName);
		while (!I18n.Instance.IsLoaded(_fileName))
		{
			yield return null;
		}
		textRightButton.text = I18n.Instance.t(_key, _fileName);
	}
	
	/// <summary>
	/// Same load-and-poll pattern as the label coroutines, with optional format arguments for the
	/// body text.
	/// </summary>
	IEnumerator SetTextBodyByKey(string _key, string _fileName, object[] _params = null)
	{
		I18n.Instance.Load(_fileName);
		while (!I18n.Instance.IsLoaded(_fileName))
		{
			yield return null;
		}

		if (_params != null)
		{
			// _params is passed as the format argument array, so its first element fills {0}, its
			// second {1}, and so on.
			textBody.text					= string.Format(I18n.Instance.t(_key, _fileName), _params);
		}
		else
		{
			textBody.text					= I18n.Instance.t(_key, _fileName);
		}
		// Shows the body once its text arrives, covering cases where the check after the switch in
		// Initilize ran while the text was still empty.
		textBody.gameObject.SetActive(textBody.text != string.Empty);
	}
}
}
