/*
 * Fills the player profile panel from the local Player and a server reply dictionary, and lets the
 * player edit their name and comment. Show must run first: it stores the player, registers the
 * packet handler and player listener, registers for disposal and writes the fields. Editing swaps
 * a Text for an InputField. ChangePlayerName and ChangeComment check the text locally, store it in
 * changingString and send request 202 or 203, and the PacketDispatch methods handle the replies.
 * Player listener callbacks update the labels and capture the avatar image to send to the chat
 * window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Collections;

namespace Saga
{
    public class PlayerInformationUIView : MonoBehaviour, Player.IChangeCommentListener, Player.IChangeSymbolListener, System.IDisposable, NotifyHandler.INotifyListener
    {
        [SerializeField] private ScrollRect scrollView;
        [SerializeField] private Text playerName;
        [SerializeField] private Text playerId;
        [SerializeField] private Text playerLevel;
        [SerializeField] private Text textTotalPower;

        [SerializeField] private Text textFollow;
        [SerializeField] private Text textFollower;

        [SerializeField] private Text playerExp;
        [SerializeField] private Image playerExpBar;

        [SerializeField] private GameObject goGuild;
        [SerializeField] private GameObject GoNoGuild;
        [SerializeField] private Transform trnGuildIcon;

        [SerializeField] private Text textGuildName;
        [SerializeField] private Text textGuildLevel;

        [SerializeField] private Text textComment;
        [SerializeField] private Text textArenaHighestRanking;
        [SerializeField] private Text textArenaHighestRankingGroup;
        [SerializeField] private Text textArenaWinCount;

        [SerializeField] private GameObject goFrameGrandArena;
        [SerializeField] private Text textGrandArenaHighestRanking;
        [SerializeField] private Text textGrandArenaHighestRankingGroup;
        [SerializeField] private Text textGrandArenaWinCount;

        [SerializeField] private Text textTowerMaxProgress;

        [SerializeField] private Transform trnAvatar;

        [SerializeField] private InputField inputNameField;
        [SerializeField] private InputField inputCommentField;

        [SerializeField] private GameObject iconChange;
        [SerializeField] private GameObject iconCopy;

        private SessionBase.EventHandler packetDispatchHandler;
        private AvatarIcon avatarIcon;
        private Player player;

        /// <summary>
        /// Full width of the experience bar. Show sets the bar's sizeDelta.x to a share of it.
        /// </summary>
        private const float EXP_BAR_WIDTH = 152f;
        /// <summary>
        /// Text of the latest name or comment request. ReceiveChangePlayerName shows it when the
        /// name change succeeds.
        /// </summary>
        private string changingString = string.Empty;

        /// <summary>
        /// Parent for the avatar editor popup. SetUIRoot must set it before ShowAvatorEditor runs.
        /// </summary>
        private Transform trnUIRoot;

        /// <summary>
        /// 引数つきの初期化関数.
        /// </summary>
        public void Show(Player _player, Dictionary<string, object> _data)
        {
            player = _player;

            // ハンドラー登録
            if (packetDispatchHandler == null)
            {
                packetDispatchHandler = Network.Instance.GetPacketHandler(this);
                Network.Instance.RegisterPacketHandler(packetDispatchHandler);
            }
            GameManager.Instance.AddPlayerListener(this);
            SceneManager.Instance.SetDisposable(this);

            // The reply dictionary is wrapped in OtherPlayer for the arena group numbers and the
            // grand arena flag. Name, id, level and comment come from the Player passed in.
            var otherPlayer = new OtherPlayer(_data);

            // プレイヤー情報セットアップ
            playerName.text = player.name;
            playerId.text = player.playerId.ToString();
            playerLevel.text = string.Format(I18n.Instance.t("lv_with_param"), player.level);

            // フレンド数をセット
            textFollow.text = GameManager.Instance.friendsHolder.countFollow.ToString();
            textFollower.text = GameManager.Instance.friendsHolder.countFollower.ToString();

            // The change and copy icons are hidden when the Japanese locale is active and shown
            // otherwise.
            if (I18n.Instance.isJapanese)
            {
                iconChange.SetActive(false);
                iconCopy.SetActive(false);
            }
            else
            {
                iconChange.SetActive(true);
                iconCopy.SetActive(true);
            }

            // アバターアイコン生成
            avatarIcon = AvatarHelper.CreateIcon(player);
            avatarIcon.transform.SetParent(trnAvatar, false);

            // 経験値情報
            playerExp.text = player.isMaxExp() ? I18n.Instance.t("max") : string.Format(I18n.Instance.t("remain_exp_with_num", "home"), player.toNextExp(0) - player.currentExp);
            // Width is EXP_BAR_WIDTH times currentExp divided by toNextExp(0), computed in float
            // so small ratios are not truncated. When toNextExp(0) is zero or less, the bar is
            // full width. Example: 30 of 120 gives 152 * 30 / 120 = 38.
            playerExpBar.rectTransform.sizeDelta = new Vector2(player.toNextExp(0) > 0 ? EXP_BAR_WIDTH * player.currentExp / player.toNextExp(0) : EXP_BAR_WIDTH, playerExpBar.rectTransform.sizeDelta.y);

            // ギルド情報取得
            var guildData = GameManager.GetGuild().playerGuild;
            if (guildData != null)
            {
                goGuild.SetActive(true);
                GuildIcon _guildIcon = GuildHelper.CreateIcon(guildData.emblemEquipmentId, guildData.emblemSkillId);
                _guildIcon.transform.SetParent(trnGuildIcon, false);
                textGuildName.text = guildData.name;
                textGuildLevel.text = string.Format(I18n.Instance.t("guild_level_with_num"), guildData.level);
                GoNoGuild.SetActive(false);
            }
            else
            {
                goGuild.SetActive(false);
                GoNoGuild.SetActive(true);
            }

            // Total power shows "-" when the reply lacks the key.
            textTotalPower.text = _data.ContainsKey("total_power") ? _data["total_power"].ToString() : "-";
            textComment.text = player.comment;

            // Group text is filled only for a positive group number, by replacing the {0}
            // placeholder; otherwise it is blank.
            if (otherPlayer.latestArenaBestGroupNo > 0)
            {
                textArenaHighestRankingGroup.text = I18n.Instance.t("group").Replace("{0}", otherPlayer.latestArenaBestGroupNo.ToString());
            }
            else
            {
                textArenaHighestRankingGroup.text = string.Empty;
            }
            // Rank and win count show "-" when the key is missing or its integer value is zero or
            // less, so a stored 0 reads as no record.
            textArenaHighestRanking.text = string.Format(I18n.Instance.t("place"), (_data.ContainsKey("arena_highest_ranking") && Extensions.ToInt(_data["arena_highest_ranking"]) > 0) ? _data["arena_highest_ranking"].ToString() : "-");
            textArenaWinCount.text = string.Format(I18n.Instance.t("win_count_with_num"), (_data.ContainsKey("arena_win_count") && Extensions.ToInt(_data["arena_win_count"]) > 0) ? _data["arena_win_count"].ToString() : "-");

            // The grand arena frame shows only when OtherPlayer reports grand arena data. Without
            // it, vertical scrolling is turned off.
            goFrameGrandArena.SetActive(otherPlayer.hasGrandArenaInformation);
            if(otherPlayer.hasGrandArenaInformation)
            {
                if (otherPlayer.latestGrandArenaBestGroupNo > 0)
                {
                    textGrandArenaHighestRankingGroup.text = I18n.Instance.t("group").Replace("{0}", otherPlayer.latestGrandArenaBestGroupNo.ToString());
                }
                else
                {
                    textGrandArenaHighestRankingGroup.text = string.Empty;
                }
                textGrandArenaHighestRanking.text = string.Format(I18n.Instance.t("place"), (_data.ContainsKey("grand_arena_highest_ranking") && Extensions.ToInt(_data["grand_arena_highest_ranking"]) > 0) ? _data["grand_arena_highest_ranking"].ToString() : "-");
                textGrandArenaWinCount.text = string.Format(I18n.Instance.t("win_count_with_num", "arena"), (_data.ContainsKey("grand_arena_win_count") && Extensions.ToInt(_data["grand_arena_win_count"]) > 0) ? _data["grand_arena_win_count"].ToString() : "-");
            }
            else
            {
                scrollView.vertical = false;
            }
            // Tower progress accepts 0 as a value. Only a missing key or a negative value becomes
            // "-".
            textTowerMaxProgress.text = _data.ContainsKey("tower_max_progress") && Extensions.ToInt(_data["tower_max_progress"]) >= 0 ? _data["tower_max_progress"].ToString() : "-";
        }

        public void CopyPlayerId()
        {
            // Copies the id through a native Java helper. Any exception is caught and ignored, and
            // the copied message and sound still play.
            try
            {
                using (AndroidJavaObject activity = new AndroidJavaObject("jp.co.lorradex.vcon.NativeHelper"))
                {
                    activity.CallStatic("SetClipBoard", playerId.text);
                }
            }
            catch (System.Exception)
            {
            }
            MessageBox.Show(I18n.Instance.t("message_copied"));
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void EditPlayerName()
        {
            // Swaps the label for the input field, sends a synthetic pointer click to focus it,
            // then fills it with the shown name.
            inputNameField.gameObject.SetActive(true);
            playerName.gameObject.SetActive(false);
            inputNameField.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            inputNameField.text = playerName.text;
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void CancelEditPlayerName()
        {
            // Resets the field to the shown name so a reopened editor starts from it.
            // ChangePlayerName also calls this before checking the input.
            inputNameField.text = playerName.text;
            inputNameField.gameObject.SetActive(false);
            playerName.gameObject.SetActive(true);
            SoundPlayer.Instance.PlayButtonCancel();
        }

        public void EditComment()
        {
            inputCommentField.gameObject.SetActive(true);
            textComment.gameObject.SetActive(false);
            inputCommentField.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            // The comment editor starts from player.comment rather than from the label text.
            inputCommentField.text = player.comment;
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void CancelEditComment()
        {
            inputCommentField.text = player.comment;
            inputCommentField.gameObject.SetActive(false);
            textComment.gameObject.SetActive(true);
            SoundPlayer.Instance.PlayButtonCancel();
        }

        #region パケット送受信関数定義

        /// <summary>プレイヤー名を変更.</summary>
        public void ChangePlayerName()
        {
            // The text is read first because CancelEditPlayerName overwrites the field with the
            // label text and closes the editor.
            string _name = inputNameField.text;
            CancelEditPlayerName();
            // Length is checked against CHARACTER_NAME_MAX before the cancel and empty checks, so
            // an over-long input reports the error even when editing was cancelled.
            if (!(Utility.CheckCharacters(_name, PlayerConst.CHARACTER_NAME_MAX)))
            {
                MessageBox.Show(string.Format(I18n.Instance.t("error_character_limit_over_with_num", "error"), PlayerConst.CHARACTER_NAME_MAX));
                return;
            }

            if (inputNameField.wasCanceled || _name == string.Empty)
                return;

            // An unchanged name sends nothing. Otherwise the loading overlay stays up until the
            // 202 reply hides it.
            if (GameManager.GetPlayer().name == _name)
            {
                return;
            }

            LoadingManager.Instance.ShowLoading(1f);
            // changingString is shared by both requests, but only the name reply reads it.
            changingString = _name;
            var _reqData = new Dictionary<string, object>
            {
                {"name", _name}
            };
            Network.Instance.GameServer.Send(PacketMessage.Create(202, _reqData));
        }

        /// <summary>一言を変更.</summary>
        public void ChangeComment()
        {
            string _comment = inputCommentField.text;
            CancelEditComment();
            if (!(Utility.CheckCharacters(_comment, PlayerConst.COMMENT_MAX)))
            {
                MessageBox.Show(string.Format(I18n.Instance.t("error_character_limit_over_with_num", "error"), PlayerConst.COMMENT_MAX));
                return;
            }
            // No empty check is made here: an empty comment is sent unless editing was cancelled
            // or it equals the current comment.
            if (inputCommentField.wasCanceled || GameManager.GetPlayer().comment == _comment)
                return;

            LoadingManager.Instance.ShowLoading(1f);
            changingString = _comment;
            var _reqData = new Dictionary<string, object>
            {
                {"comment", _comment}
            };
            Network.Instance.GameServer.Send(PacketMessage.Create(203, _reqData));
        }

        /// <summary>プレイヤー名変更のリクエスト送信完了時コールバック.</summary>
        /// <param name="_msg">_msg.</param>
        [PacketDispatch(202)]
        public PacketResult ReceiveChangePlayerName(IMessage _msg)
        {
            // State 1 puts the requested name on the label, and 210 ends with no message. Codes
            // 211, 212, 222 and 224 show specific errors, and any other code shows update_error
            // with the code. Loading is hidden in every case, and SUCCESS is always returned.
            switch (_msg.StateCode)
            {
                case 1:
                    playerName.text = changingString;
                    break;
                case 211:
                    MessageBox.Show(string.Format(I18n.Instance.t("error_character_limit_over_with_num","error"), PlayerConst.CHARACTER_NAME_MAX));
                    break;
                case 212:
                    MessageBox.Show(I18n.Instance.t("error_ng_word", "error"));
                    break;
                case 210:
                    break;
                case 222:
                    MessageBox.Show(I18n.Instance.t("error_invalid_character", "error"));
                    break;
                case 224:
                    MessageBox.Show(I18n.Instance.t("error_space_only", "error"));
                    break;
                default:
                    MessageBox.Show(string.Format(I18n.Instance.t("update_error"), _msg.StateCode));
                    break;
            }

            LoadingManager.Instance.HideLoading();
            return PacketResult.SUCCESS;
        }

        /// <summary>一言変更のリクエスト送信完了時コールバック.</summary>
        /// <param name="_msg">_msg.</param>
        [PacketDispatch(203)]
        public PacketResult ReceiveChangeComment(IMessage _msg)
        {
            switch (_msg.StateCode)
            {
                // States 1 and 213 end without a message, and this handler does not set the
                // comment label. Codes 214, 215 and 223 show specific errors, and any other code
                // shows update_error. Loading is then hidden.
                case 1:
                    break;
                case 214:
                    MessageBox.Show(string.Format(I18n.Instance.t("error_character_limit_over_with_num", "error"), PlayerConst.COMMENT_MAX));
                    break;
                case 215:
                    MessageBox.Show(I18n.Instance.t("error_ng_word", "error"));
                    break;
                case 213:
                    break;
                case 223:
                    MessageBox.Show(I18n.Instance.t("error_invalid_character", "error"));
                    break;
                default:
                    MessageBox.Show(string.Format(I18n.Instance.t("update_error"), _msg.StateCode));
                    break;
            }

            LoadingManager.Instance.HideLoading();
            return PacketResult.SUCCESS;
        }

        #endregion

        #region implement Player.IChangeCommentListener

        void Player.IChangeCommentListener.ChangeCommentText(string _param)
        {
            textComment.text = _param;
        }
        #endregion

        #region implement Player.IChangeSymbolListener

        void Player.IChangeSymbolListener.ChangePlayerName(string _param)
        {
            // Each symbol change re-captures the avatar and sends it with the name to chat. Icon
            // and frame changes update no label here.
            playerName.text = _param;
            StartCoroutine(SendChatNicknameAndAvatar());
        }

        void Player.IChangeSymbolListener.ChangeIconId(int _param)
        {
            StartCoroutine(SendChatNicknameAndAvatar());
        }

        void Player.IChangeSymbolListener.ChangeIconFrameId(int _param)
        {
            StartCoroutine(SendChatNicknameAndAvatar());
        }
        #endregion

        public void ShowAvatorEditor()
        {
            // Opens the avatar editor popup with the shown icon and parents it under trnUIRoot.
            var editor = AvatarEditorPopup.Show(920, 630);
            editor.SetContents(avatarIcon);
            editor.transform.SetParent(trnUIRoot, false);
            SoundPlayer.Instance.PlayButtonOK();
        }

        public void SetUIRoot(Transform _transform)
        {
            trnUIRoot = _transform;
        }

        /// <summary>ギルド編集シーンへ遷移.</summary>
        public void EditGuild()
        {
            // Dispose runs before the scene load, so the packet handler and player listener are
            // removed first.
            Dispose();
            SceneManager.Instance.LoadScene(SceneManager.SceneId.GUILD);
            SoundPlayer.Instance.PlayButtonOK();
        }

        #region implement Disposable

        public void Dispose()
        {
            // Undoes the two registrations made in Show.
            Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
            GameManager.Instance.RemovePlayerListener(this);
        }

        #endregion

        IEnumerator SendChatNicknameAndAvatar()
        {
            // Waiting for the end of the frame lets the screen hold the rendered avatar before
            // pixels are read.
            yield return new WaitForEndOfFrame();
            // Captures a screen block centred on the avatar's screen position, 10 units smaller
            // than its rect in each dimension. Example: a 100 by 100 rect centred at (400, 300)
            // reads a 90 by 90 block starting at (355, 255).
            RectTransform rect = (RectTransform)trnAvatar;
            Vector2 temp = RectTransformUtility.WorldToScreenPoint(Camera.current, rect.transform.position);
            int width = System.Convert.ToInt32(rect.rect.width) - 10;
            int height = System.Convert.ToInt32(rect.rect.height) - 10;
            // 絶対座標から４座標を導き出す
            float startX = temp.x - width / 2;
            float startY = temp.y - height / 2;
            // The capture is encoded to PNG and the texture is destroyed right away, so only the
            // byte array is kept.
            var tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
            tex.ReadPixels(new Rect(startX, startY, width, height), 0, 0);
            tex.Apply();
            var bytes = tex.EncodeToPNG();
            Object.Destroy(tex);

            // The bytes are sent only when a chat window exists, together with the shown name and
            // the icon and frame ids joined by a comma.
            if (ChatRoot.Instance.ChatWindow != null)
            {
                ChatRoot.Instance.ChatWindow.SendChatNicknameAndAvatar(playerName.text, bytes, avatarIcon.iconId + "," + avatarIcon.iconFrameId);
            }
        }
    }
}
