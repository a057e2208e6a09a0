/*
 * A guild creation form with the player's name as the default guild name, five guild settings, a
 * language and an emblem. Each of these is changed through its own popup, whose callback writes
 * the chosen value into a field and its label. Initialize fills the labels from the current field
 * values, registers this object once as a packet handler and passes it to the scene manager;
 * Dispose unregisters the handler. CreateGuild checks the name, asks for confirmation when main
 * lists any guild ids, and sends a create packet. ReceiveCreateGuild handles the server's reply.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// ギルド生成
    /// </summary>
    public class GuildGenerateUIView : MonoBehaviour, System.IDisposable
    {
        [SerializeField] private GuildMain main;
        [SerializeField] private Transform trnEmblem;
        [SerializeField] private Text textGuildName;
        [SerializeField] private Text textActivity;
        [SerializeField] private Text textChat;
        [SerializeField] private Text textPlayPeak;
        [SerializeField] private Text textJoinRule;
        [SerializeField] private Text textTerrain;
        [SerializeField] private Text textLocaleId;
        [SerializeField] private InputField inputField;
        private const int DEFAULT_EMBLEM_EQUIPMENT = 0;
        private const int DEFAULT_EMBLEM_SKILL = 0;

        /// <summary>
        /// Starts at the library default and is replaced by the current UI locale in Initialize.
        /// </summary>
        private int localeId = I18n.DEFAULT_LOCALE_ID;
        private int equipmentId;
        private int skillId;

        /// <summary>
        /// The five settings keep their enum default until a popup sets them, and that default is
        /// what Initialize shows and what the request sends if left unchanged.
        /// </summary>
        private GuildConst.ACTIVITY activity;
        private GuildConst.PLAY_PEAK playPeak;
        private GuildConst.CHAT chat;
        private GuildConst.JOIN_RULE joinRule;
        private GuildConst.TERRAIN terrain;

        /// <summary>
        /// Stays non-null once registered, so the null check in Initialize keeps a second call from
        /// registering another handler.
        /// </summary>
        private SessionBase.EventHandler packetDispatchHandler;

        public void Initialize()
        {
            localeId = I18n.Instance.localeId;

            // Label keys use the enum value padded to two digits, so a value of 2 gives
            // guild_activity_02.
            textActivity.text = I18n.Instance.t(string.Format("guild_activity_{0:D2}", (int)activity), "guild");
            textPlayPeak.text = I18n.Instance.t(string.Format("guild_play_peak_{0:D2}", (int)playPeak), "guild");
            textChat.text = I18n.Instance.t(string.Format("guild_chat_{0:D2}", (int)chat), "guild");
            textJoinRule.text = I18n.Instance.t(string.Format("guild_join_rule_{0:D2}", (int)joinRule), "guild");
            textTerrain.text = I18n.Instance.t(string.Format("terrain_region_{0:D2}", (int)terrain), "guild");
            textLocaleId.text = I18n.Instance.GetTextFromLocaleId(localeId);
            // Matches the default emblem icon created below from the two constants of 0.
            equipmentId = 0;
            skillId = 0;
            // These calls end with the chat and play-peak rows shown and the terrain and language
            // rows hidden.
            textChat.transform.parent.gameObject.SetActive(false);
            textPlayPeak.transform.parent.gameObject.SetActive(false);
            textTerrain.transform.parent.gameObject.SetActive(false);
            textLocaleId.transform.parent.gameObject.SetActive(false);
            textChat.transform.parent.gameObject.SetActive(true);
            textPlayPeak.transform.parent.gameObject.SetActive(true);
            GuildIcon icon = GuildHelper.CreateIcon(DEFAULT_EMBLEM_EQUIPMENT, DEFAULT_EMBLEM_SKILL);

            icon.transform.SetParent(trnEmblem, false);
            // The player's name is the starting guild name, and the input field stays hidden until
            // editing starts.
            textGuildName.text = GameManager.GetPlayer().name;
            inputField.gameObject.SetActive(false);

            if (packetDispatchHandler == null)
            {
                packetDispatchHandler = Network.Instance.GetPacketHandler<GuildGenerateUIView>(this);
                Network.Instance.RegisterPacketHandler(packetDispatchHandler);
            }

            SceneManager.Instance.SetDisposable(this);
        }

        public void EditGuildName()
        {
            SoundPlayer.Instance.PlayButtonOK();
            // Swaps the label for the input field, opens it with a synthetic pointer click on the
            // current event system, then loads the current name into it.
            inputField.gameObject.SetActive(true);
            textGuildName.gameObject.SetActive(false);
            inputField.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            inputField.text = textGuildName.text;
        }

        public void CancelEditGuildName()
        {
            inputField.gameObject.SetActive(false);
            textGuildName.gameObject.SetActive(true);
        }

        public void ChangeGuildName()
        {
            // The field is hidden first, so a name that fails the check still closes the editor
            // and the old label text stays.
            CancelEditGuildName();

            // Utility.CheckCharacters against GuildConst.GUILD_NAME_MAX decides validity, and on
            // failure the error message shows the limit.
            if(!Utility.CheckCharacters(inputField.text, GuildConst.GUILD_NAME_MAX))
            {
                MessageBox.Show(string.Format(I18n.Instance.t("error_character_limit_over_with_num", "error"), GuildConst.GUILD_NAME_MAX));
                return;
            }

            textGuildName.text = inputField.text;
        }

        public void CreateGuild()
        {
            SoundPlayer.Instance.PlayButtonOK();

            // This check reads the input field's text, while the request sends the label's text.
            if (!Utility.CheckCharacters(inputField.text, GuildConst.GUILD_NAME_MAX))
            {
                MessageBox.Show(string.Format(I18n.Instance.t("error_character_limit_over_with_num", "error"), GuildConst.GUILD_NAME_MAX));
                return;
            }

            // When main.enrollGuildIds has any entry, the request waits for the confirmation
            // popup's OK; otherwise it is sent at once.
            if(main.enrollGuildIds.Count > 0)
            {
                RecommendPopup popup = RecommendPopup.Show(600.0f, 350f);
                popup.SetContents(RecommendPopup.Type.GUILD_CONFIRM_CREATE_GUILD_WITH_CANCEL);
                popup.SetTransformParent(transform);
                popup.SetOnOKAction(()=> { SendCreateRequest(); });
            }
            else
            {
                SendCreateRequest();
            }
        }

        /// <summary>
        /// コールバック処理のためリクエストのみ処理
        /// </summary>
        private void SendCreateRequest()
        {
            // The loading overlay stays until ReceiveCreateGuild hides it, which happens in both
            // its success and error branches.
            LoadingManager.Instance.ShowLoading(1f);
            // The settings are sent as their int enum values, together with the emblem ids, the
            // locale id and an empty introduction.
            Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_GUILD_CREATE, new System.Collections.Generic.Dictionary<string, object>
            {
                {"name", textGuildName.text},
                {"intro", string.Empty},
                {"emblem_equipment_id", equipmentId},
                {"emblem_skill_id", skillId},
                {"cfg_activity", (int)activity},
                {"cfg_play_peak", (int)playPeak},
                {"cfg_chat", (int)chat},
                {"cfg_join_rule", (int)joinRule},
                {"cfg_terrain", (int)terrain},
                {"cfg_locale_id", localeId},
            }, 30));
        }

        /// <summary>
        /// Routed here by the PacketDispatch attribute through the handler registered in
        /// Initialize.
        /// </summary>
        [PacketDispatch(PacketConst.PK_GUILD_CREATE)]
        public PacketResult ReceiveCreateGuild(IMessage _msg)
        {
            // On success a result popup opens under the parent and main.Initialize is called.
            if (_msg.IsStateOK)
            {
                RecommendPopup popup = RecommendPopup.Show(600.0f, 350f);
                popup.SetContents(RecommendPopup.Type.GUILD_CREATE);
                popup.SetTransformParent(transform.parent);
                main.Initialize();
            }
            else
            {
                // Error codes are grouped into length, character, banned-word and spaces-only
                // messages, and any other code is shown inside the generic update error text.
                switch (_msg.StateCode)
                {
                    case 1916:
                    case 1920:
                    case 1923:
                        MessageBox.Show(I18n.Instance.t("error_invalid_length", "error"));
                        break;
                    case 1917:
                    case 1921:
                    case 1924:
                        MessageBox.Show(I18n.Instance.t("error_invalid_character", "error"));
                        break;
                    case 1918:
                    case 1922:
                    case 1925:
                        MessageBox.Show(I18n.Instance.t("error_ng_word", "error"));
                        break;
                    case 1919:
                        MessageBox.Show(I18n.Instance.t("error_space_only", "error"));
                        break;
                    default:
                        MessageBox.Show(string.Format(I18n.Instance.t("update_error", string.Empty), _msg.StateCode));
                        break;
                }
            }

            LoadingManager.Instance.HideLoading();
            // Returns SUCCESS for every reply, failures included, after the messages above are
            // shown.
            return PacketResult.SUCCESS;
        }

        /// <summary>
        /// エンブレムポップアップ表示
        /// </summary>
        public void ShowEmblemPopup()
        {
            SoundPlayer.Instance.PlayButtonOK();
            // Passes the current emblem ids, and SetEmblem as the callback that receives the pick.
            GuildEmblemEditorPopup popup = GuildEmblemEditorPopup.Show(equipmentId, skillId, transform.parent, SetEmblem);
        }

        /// <summary>
        /// 活動ポップアップ表示
        /// </summary>
        public void ShowActivityPopup()
        {
            SoundPlayer.Instance.PlayButtonOK();
            GuildSettingParamPopup popup = GuildSettingParamPopup.Show(900.0f, 300f);
            // Each settings popup gets its type, the matching setter and the current value, and is
            // reparented under this view's parent without keeping its world position.
            popup.SetContents(GuildSettingParamUIView.TYPE.ACTIVITY, SetActivity,(int)activity);
            popup.transform.SetParent(transform.parent, false);
        }

        /// <summary>
        /// チャットポップアップ表示
        /// </summary>
        public void ShowChatPopup()
        {
            SoundPlayer.Instance.PlayButtonOK();
            GuildSettingParamPopup popup = GuildSettingParamPopup.Show(900.0f, 300f);
            popup.SetContents(GuildSettingParamUIView.TYPE.CHAT, SetChat, (int)chat);
            popup.transform.SetParent(transform.parent, false);
        }

        /// <summary>
        /// 遊びのピークポップアップ表示
        /// </summary>
        public void ShowPlayPeakPopup()
        {
            SoundPlayer.Instance.PlayButtonOK();
            GuildSettingParamPopup popup = GuildSettingParamPopup.Show(900.0f, 300f);
            popup.SetContents(GuildSettingParamUIView.TYPE.PLAY_PEAK, SetPlayPeak, (int)playPeak);
            popup.transform.SetParent(transform.parent, false);
        }

        /// <summary>
        /// 加入ルールポップアップ表示
        /// </summary>
        public void ShowJoinRulePopup()
        {
            SoundPlayer.Instance.PlayButtonOK();
            GuildSettingParamPopup popup = GuildSettingParamPopup.Show(900.0f, 300f);
            popup.SetContents(GuildSettingParamUIView.TYPE.JOIN_RULE, SetJoinRule, (int)joinRule);
            popup.transform.SetParent(transform.parent, false);
        }

        /// <summary>
        /// 地域選択ポップアップ表示
        /// </summary>
        public void ShowTerrainPopup()
        {
            SoundPlayer.Instance.PlayButtonOK();
            // The terrain and language popups are taller than the others.
            GuildSettingParamPopup popup = GuildSettingParamPopup.Show(900.0f, 400f);
            popup.SetContents(GuildSettingParamUIView.TYPE.TERRAIN, SetTerrain, (int)terrain);
            popup.transform.SetParent(transform.parent, false);
        }

        /// <summary>
        /// 使用言語ポップアップ表示
        /// </summary>
        public void ShowLocaleIdPopup()
        {
            SoundPlayer.Instance.PlayButtonOK();
            GuildSettingParamPopup popup = GuildSettingParamPopup.Show(900.0f, 500f);
            popup.SetContents(GuildSettingParamUIView.TYPE.LOCALE_ID, SetLocaleId, localeId);
            popup.transform.SetParent(transform.parent, false);
        }

        public void SetActivity(int _num, string _string)
        {
            // Each setter casts the popup's number to its field type and shows the popup's text as
            // given, without a key lookup.
            activity = (GuildConst.ACTIVITY)_num;
            textActivity.text = _string;
        }

        public void SetPlayPeak(int _num, string _string)
        {
            playPeak = (GuildConst.PLAY_PEAK)_num;
            textPlayPeak.text = _string;
        }

        public void SetChat(int _num, string _string)
        {
            chat = (GuildConst.CHAT)_num;
            textChat.text = _string;
        }

        public void SetJoinRule(int _num, string _string)
        {
            joinRule = (GuildConst.JOIN_RULE)_num;
            textJoinRule.text = _string;
        }

        public void SetTerrain(int _num, string _string)
        {
            terrain = (GuildConst.TERRAIN)_num;
            textTerrain.text = _string;
        }

        public void SetLocaleId(int _num, string _string)
        {
            localeId = _num;
            textLocaleId.text = _string;
        }

        /// <summary>
        /// エンブレム設定
        /// </summary>
        public void SetEmblem(GuildIcon _guildIcon)
        {
            // ToInt turns the icon's ids into plain ints, and then the old emblem children are
            // destroyed and a fresh icon is built from those ids.
            equipmentId = _guildIcon.equipmentId.ToInt();
            skillId = _guildIcon.skillId.ToInt();

            foreach (Transform trn in trnEmblem)
            {
                Destroy(trn.gameObject);
            }

            //アイコン
            GuildIcon icon = GuildHelper.CreateIcon(equipmentId, skillId);
            icon.transform.SetParent(trnEmblem, false);
        }

        public void Dispose()
        {
            // Unregisters the handler that Initialize registered.
            Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
        }
    }
}
