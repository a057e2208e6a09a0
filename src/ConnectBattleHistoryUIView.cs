/*
 * Fills one battle-history row from a dictionary of history fields: the quest title, the boss's
 * character icon, the creator's avatar icon, name and level, a row of difficulty stars and a
 * result icon. SetUp can be called again on the same view. The two icons are built on the first
 * call and only re-initialized afterwards, so a reused row keeps one icon of each kind. The detail
 * button hides the supplied popup and opens a player popup for the stored room. It passes a
 * callback that shows the supplied popup again.
 */
using Saga;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
    public class ConnectBattleHistoryUIView : MonoBehaviour
    {
        [SerializeField]
        private Transform avatarIconEmitter;
        [SerializeField]
        private GameObject knockdownIcon;
        [SerializeField]
        private GameObject victoryIcon;
        [SerializeField]
        private GameObject defeatIcon;
        [SerializeField]
        private Transform difficultyGauge;
        [SerializeField]
        private Text textQuestName;
        [SerializeField]
        private Text textPlayerName;
        [SerializeField]
        private Text textPlayerLevel;
        [SerializeField]
        private Transform iconEmitter;
        [SerializeField]
        private Button detailButton;
        [SerializeField]
        private GameObject[] difficultyStars;

        /// <summary>
        /// Popup that the detail button hides and the player popup's callback shows again; it is
        /// replaced on every SetUp.
        /// </summary>
        private GameObject popup;
        private CharacterRawIcon characterIcon;
        private AvatarIcon icon;

        public void SetUp(Dictionary<string, object> _history, GameObject _popup)
        {
            popup = _popup;

            textQuestName.text = string.Empty;
            // The title stays empty when the history has no "resources_id". Every other key read
            // below is indexed directly, so each must be present.
            if (_history.ContainsKey("resources_id"))
            {
                textQuestName.text = I18n.Instance.t(string.Format("event_top_{0}", _history["resources_id"].ToInt()), "event_data");
            }

            // キャラアイコン作る
            var bossCharacter = Character.Create(new Dictionary<string, object> {
                {"character_id", _history["boss_character_id"].ToInt()},
                {"star", _history["boss_star"].ToInt()},
                {"level", _history["boss_level"].ToInt()},
                {"grade", _history["boss_grade"].ToInt()},
            });
            // The first call creates the icon at 70% scale under iconEmitter. Later calls
            // re-initialize the same icon with the new boss, so no second icon is parented.
            if (characterIcon == null)
            {
                characterIcon = CharacterHelper.CreateIcon(bossCharacter, CharacterRawIcon.DefineParts.SIMPLE_ICON);
                if (characterIcon != null)
                {
                    characterIcon.SetIconColor(CharacterRawIcon.IconColors.NORMAL, true);
                    characterIcon.ChangeScale(0.7f);
                    characterIcon.gameObject.transform.SetParent(iconEmitter, false);
                }
            }
            else
            {
                characterIcon.Initialize(bossCharacter, CharacterRawIcon.DefineParts.SIMPLE_ICON);
                // Resetting to NORMAL undoes a DISABLE colour left on a reused icon by an earlier
                // SetUp whose state was 6.
                characterIcon.SetIconColor(CharacterRawIcon.IconColors.NORMAL, true);
            }

            // フレンドアイコン作る
            if (icon == null)
            {
                // The avatar icon is created once at 40% scale under avatarIconEmitter; later
                // calls only swap its face and frame images.
                icon = AvatarHelper.CreateIcon(_history["creator_icon_id"].ToInt(), _history["creator_icon_frame_id"].ToInt(), 0, null, null);
                if (icon != null)
                {
                    icon.transform.localScale = new Vector2(0.4f, 0.4f);
                    icon.transform.SetParent(avatarIconEmitter, false);
                }
            }
            else
            {
                icon.SetFaceImage(_history["creator_icon_id"].ToInt());
                icon.SetFrameImage(_history["creator_icon_frame_id"].ToInt());
            }

            // 名前
            textPlayerName.text = _history["creator_name"].ToString();
            // レベル
            textPlayerLevel.text = string.Format(I18n.Instance.t("lv_with_param", "main"), _history["creator_level"].ToInt());

            // 難易度
            for (int i = 0; i < difficultyStars.Length; i++)
            {
                var star = difficultyStars[i];
                if (star != null)
                {
                    // Stars whose index is below the difficulty are shown and the rest hidden.
                    // With difficulty 2 and five stars, stars 0 and 1 show and 2 to 4 hide. Null
                    // entries are skipped.
                    if (i < _history["difficulty"].ToInt())
                    {
                        star.SetActive(true);
                    }
                    else
                    {
                        star.SetActive(false);
                    }
                }
            }

            // 状態
            knockdownIcon.SetActive(false);
            // All three result icons are hidden first, so a reused row shows only the icons for
            // the new state. A state other than 6, 3 or 7 leaves them all hidden.
            victoryIcon.SetActive(false);
            defeatIcon.SetActive(false);
            if (_history["state_party"].ToInt() == 6)
            {
                // 討伐
                victoryIcon.SetActive(true);

                // 討伐は共通でアイコンをグレーにする
                knockdownIcon.SetActive(true);
                if (characterIcon != null)
                {
                    // Only state 6 greys the boss icon; it also shows both victoryIcon and
                    // knockdownIcon.
                    characterIcon.SetIconColor(CharacterRawIcon.IconColors.DISABLE, true);
                }
            }
            else if(_history["state_party"].ToInt() == 3 )
            {
                // States 3 and 7 share defeatIcon and differ only in the localized text written
                // into its "TextDefeat" child.
                defeatIcon.transform.Find("TextDefeat").GetComponent<Text>().text = I18n.Instance.t("defeat", "main");
                defeatIcon.SetActive(true);
            }else if( _history["state_party"].ToInt() == 7 )	//討伐失敗
            {
                defeatIcon.SetActive(true);
                defeatIcon.transform.Find("TextDefeat").GetComponent<Text>().text = I18n.Instance.t("time_over", "main");
            }

            // Clearing the listeners keeps repeated SetUp calls from stacking handlers, so one
            // click opens one popup using the latest history.
            detailButton.onClick.RemoveAllListeners();
            detailButton.onClick.AddListener(() =>
            {
                if (popup != null)
                {
                    popup.SetActive(false);
                }
                SoundPlayer.Instance.PlayButtonOK();
                // The player popup is parented to "UIRoot/UIPopupRoot", falling back to "UIRoot".
                var parent = GameObject.Find("UIRoot/UIPopupRoot");
                if (parent == null)
                {
                    parent = GameObject.Find("UIRoot");
                }

                if (parent != null)
                {
                    // Server id, room id and creation time are read from the history captured at
                    // SetUp. The last argument re-activates the popup hidden above, if it still
                    // exists.
                    ConnectBattlePlayerPopup.Show(
                        _history["server_id"].ToInt(),
                        _history["room_id"].ToInt(),
                        _history["room_created_at"].ToString(),
                        5503,
                        parent.transform,
                        () => { if (popup != null) { popup.SetActive(true); } }
                    );
                }
            });
        }
    }// ! ConnectBattleHistoryUIView
} // ! Saga
