/*
 * Confirmation popup shown before retiring from a quest battle. Show sizes the frame from the TYPE
 * (width 600, height 400 or 450), and SetContents then instantiates the body prefab and picks one
 * of two layouts. The eleven arena, tower, guild battle and locked quest variants show only a
 * localized memo. NONE, CONNECT_BATTLE_RESERVE_JOIN and INVITED_GUILD show the stamina value,
 * optionally with one extra line. The OK button only runs its callback, while every close path
 * runs the optional cancel callback through the Hide override before the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga
{
    public class QuestBattleRetirePopup : Popup
    {
        /// <summary>
        /// Only NONE, CONNECT_BATTLE_RESERVE_JOIN and INVITED_GUILD use the stamina layout; every
        /// other member gets the shorter memo-only layout.
        /// </summary>
        public enum TYPE
        {
            NONE,
            CONNECT_BATTLE_RESERVE_JOIN, // 予約加入
            CONNECT_BATTLE_RESERVE_JOIN_ARENA, // 予約加入(アリーナ)
            CONNECT_BATTLE_RESERVE_JOIN_TOWER, // 予約加入(ダンジョン)
            CONNECT_BATTLE_RESERVE_JOIN_GUILD_BATTLE, // 予約加入(ギルバトイベント)
            CONNECT_BATTLE_RESERVE_JOIN_LOCKED_QUEST, // 予約加入(ロックドクエスト)
            INVITED_GUILD, // ギルド招待
            INVITED_GUILD_ARENA, // ギルド果たし状(アリーナ)
            INVITED_GUILD_TOWER, // ギルド果たし状(ダンジョン)
            INVITED_GUILD_GUILD_BATTLE, // ギルド果たし状(ギルバトイベント)
            INVITED_GUILD_LOCKED_QUEST, // ギルド果たし状(ロックドクエスト)
            TOWER, // ダンジョン
            GUILD_BATTLE, // ギルバトイベント
            LOCKED_QUEST, // ロックドクエスト
        }

       /// <summary>
       /// SetContents sets this and the Hide override reads it, so it fires alike for the cancel
       /// button, the mask, the close button and the back key.
       /// </summary>
       UnityAction retireCancelCallback;

        public static QuestBattleRetirePopup Show(int retireStumina, UnityAction okCallback, TYPE type = TYPE.NONE, UnityAction cancelCallback = null)
        {
            // The height stays 450 for NONE, CONNECT_BATTLE_RESERVE_JOIN and INVITED_GUILD, and
            // drops to 400 for the other eleven types. With width 600, the close button ends at
            // (-318, 243) or (-318, 218).
            int height = 450;
            if ( type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_ARENA ||
                 type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_TOWER ||
                 type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_GUILD_BATTLE ||
                 type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_LOCKED_QUEST ||
                 type == TYPE.INVITED_GUILD_ARENA ||
                 type == TYPE.INVITED_GUILD_TOWER ||
                 type == TYPE.INVITED_GUILD_GUILD_BATTLE ||
                 type == TYPE.INVITED_GUILD_LOCKED_QUEST ||
                 type == TYPE.TOWER ||
                 type == TYPE.GUILD_BATTLE ||
                 type == TYPE.LOCKED_QUEST )
            {
                height = 400;
            }

            var popup = Create(600, height, (gameObject) => { return gameObject.AddComponent<QuestBattleRetirePopup>(); }) as QuestBattleRetirePopup;
            popup.SetContents(retireStumina, okCallback, type, cancelCallback);

            return popup;
        }

        private void SetContents(int retireStumina, UnityEngine.Events.UnityAction okCallback, TYPE type, UnityAction cancelCallback)
        {
            var gameObject = GameObject.Instantiate(Resources.Load<GameObject>("UI/Popup/QuestBattleRetire")) as GameObject;
            gameObject.transform.SetParent(this.contents.transform, false);

            // This condition must match the one in Show, or the memo-only layout would get the
            // taller frame, or the stamina layout the shorter one.
            if (type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_ARENA ||
                type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_TOWER ||
                type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_GUILD_BATTLE ||
                type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_LOCKED_QUEST ||
                type == TYPE.INVITED_GUILD_ARENA ||
                type == TYPE.INVITED_GUILD_TOWER ||
                type == TYPE.INVITED_GUILD_GUILD_BATTLE ||
                type == TYPE.INVITED_GUILD_LOCKED_QUEST ||
                type == TYPE.TOWER ||
                type == TYPE.GUILD_BATTLE ||
                type == TYPE.LOCKED_QUEST
                )
            {
                // バトル中断メモ表示以外不要であるとのこと
                gameObject.transform.Find("bg").gameObject.SetActive(false);
                gameObject.transform.Find("ExpDescription").gameObject.SetActive(false);
                GameObject commentGo = gameObject.transform.Find("Comment").gameObject;
                if ( null != commentGo )
                {
                    // Each of the eleven types maps to its own localization key; for example,
                    // TOWER reads retire_tower. retireStumina is never shown in this branch.
                    string retireMemo = string.Empty;
                    if ( type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_ARENA )
                    {
                        retireMemo = I18n.Instance.t( "retire_arena_and_move_connect", string.Empty );
                    }
                    else if ( type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_TOWER )
                    {
                        retireMemo = I18n.Instance.t( "retire_tower_and_move_connect", string.Empty );
                    }
                    else if ( type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_GUILD_BATTLE )
                    {
                        retireMemo = I18n.Instance.t( "retire_guild_battle_and_move_connect", string.Empty );
                    }
                    else if ( type == TYPE.CONNECT_BATTLE_RESERVE_JOIN_LOCKED_QUEST )
                    {
                        retireMemo = I18n.Instance.t( "retire_locked_quest_and_move_connect", string.Empty );
                    }
                    else if ( type == TYPE.INVITED_GUILD_ARENA)
                    {
                        retireMemo = I18n.Instance.t( "retire_arena_and_move_guild", string.Empty );
                    }
                    else if ( type == TYPE.INVITED_GUILD_TOWER )
                    {
                        retireMemo = I18n.Instance.t( "retire_tower_and_move_guild", string.Empty );
                    }
                    else if ( type == TYPE.INVITED_GUILD_GUILD_BATTLE )
                    {
                        retireMemo = I18n.Instance.t( "retire_guild_battle_and_move_guild", string.Empty );
                    }
                    else if ( type == TYPE.INVITED_GUILD_LOCKED_QUEST )
                    {
                        retireMemo = I18n.Instance.t( "retire_locked_quest_and_move_guild", string.Empty );
                    }
                    else if ( type == TYPE.TOWER )
                    {
                        retireMemo = I18n.Instance.t( "retire_tower", string.Empty );
                    }
                    else if ( type == TYPE.GUILD_BATTLE )
                    {
                        retireMemo = I18n.Instance.t( "retire_guild_battle", string.Empty );
                    }
                    else if ( type == TYPE.LOCKED_QUEST )
                    {
                        retireMemo = I18n.Instance.t( "retire_locked_quest", string.Empty );
                    }

                    commentGo.GetComponent<StyledText>().text = retireMemo;

                    RectTransform rt = commentGo.GetComponent<RectTransform>();
                    if ( null != rt )
                    {
                        // Only y changes and x keeps the prefab value; this layout uses y 50,
                        // while the stamina layout below uses 130.
                        rt.anchoredPosition = new Vector2( rt.anchoredPosition.x, 50f );
                    }
                }
            }
            else
            {
                gameObject.transform.Find("bg").gameObject.SetActive(true);
                gameObject.transform.Find("ExpDescription").gameObject.SetActive(true);
                // The stamina cost is written as a plain integer, so 10 becomes "10".
                gameObject.transform.Find("bg/Text").GetComponent<UnityEngine.UI.Text>().text = retireStumina.ToString();
                GameObject commentGo = gameObject.transform.Find( "Comment" ).gameObject;

                // NONE changes neither the Description nor the Comment text, so both keep what the
                // prefab holds.
                if ( type == TYPE.CONNECT_BATTLE_RESERVE_JOIN )
                {
                    GameObject descGo = gameObject.transform.Find( "Description" ).gameObject;
                    if ( null != descGo )
                    {
                        descGo.GetComponent<StyledText>().text = I18n.Instance.t( "retire_connect_failure_description", string.Empty );
                        descGo.SetActive( true );
                    }
                }
                else if ( type == TYPE.INVITED_GUILD )
                {
                    if ( null != commentGo )
                    {
                        commentGo.GetComponent<StyledText>().text = I18n.Instance.t("retire_and_move_guild", string.Empty);
                    }
                }

                if ( null != commentGo )
                {
                    RectTransform rt = commentGo.GetComponent<RectTransform>();
                    if ( null != rt )
                    {
                        rt.anchoredPosition = new Vector2( rt.anchoredPosition.x, 130f );
                    }
                }
            }

            // OKボタン
            gameObject.transform.Find("OkButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                // The OK listener never calls Hide, so the popup stays open after okCallback
                // unless that code closes it, and the cancel callback does not run on this path.
                okCallback();

                SoundPlayer.Instance.PlayButtonOK();
            });

            // Cancelボタン
            retireCancelCallback = cancelCallback;
            gameObject.transform.Find("CancelButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Cancel closes through the Hide override, which runs retireCancelCallback before
                // the base Hide destroys the object.
                Hide();

                SoundPlayer.Instance.PlayButtonCancel();
            });
        }

        public override void Hide()
        {
            // A null callback is allowed, since Show defaults it to null; in that case Hide only
            // does the base close.
            if ( null != retireCancelCallback )
            {
                retireCancelCallback();
            }

            base.Hide();
        }
    }
}
