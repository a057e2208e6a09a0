/*
 * Fills the guild detail screen from a GuildData: name, level, id, member count, setting labels,
 * introduction, emblem icon, progress to the next level and best ranking. The player's own guild
 * is fetched in Initialize and decides whether the leave button is enabled and what OnLeaveGuild
 * does, so Initialize must run before that handler. A null GuildData leaves every field as it was.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class GuildDetailUIView : MonoBehaviour
    {
        [SerializeField] private GuildMain main;
        [SerializeField] private Text textGuildName;
        [SerializeField] private Text textGuildLevel;
        [SerializeField] private Text textNextGuildLevel;
        [SerializeField] private Text textGuildId;
        [SerializeField] private Text textNum;
        [SerializeField] private Text textActivity;
        [SerializeField] private Text textChat;
        [SerializeField] private Text textPlayPeak;
        [SerializeField] private Text textJoinRule;
        [SerializeField] private Text textTerrain;
        [SerializeField] private Text textLocaleId;
        [SerializeField] private Text textActiveRanking;
        [SerializeField] private Text textIntroduction;
        [SerializeField] private GameObject goExpGauge;
        [SerializeField] private Transform trnGuildIcon;
        [SerializeField] private ToggleDisableButton tdLeftButton;
        private GuildData data;
        private Guild guild;

        public void Initialize(GuildData _data)
        {
            data = _data;
            guild = GameManager.GetGuild();

            if (data != null)
            {
                //ギルド名
                textGuildName.text = data.name;
                //レベル
                textGuildLevel.text = string.Format(I18n.Instance.t("guild_level_with_num"), data.level);
                //ギルドID
                textGuildId.text = data.guildId.ToString();
                //人数
                textNum.text = data.cntMembers + "/" + data.maxMembers;
                //テキスト
                textActivity.text = I18n.Instance.t(string.Format("guild_activity_{0:D2}", (int)data.cfgActivity), "guild");
                // Each setting is an enum cast to int and padded to two digits to build its text
                // key, so a value of 3 gives guild_play_peak_03.
                textPlayPeak.text = I18n.Instance.t(string.Format("guild_play_peak_{0:D2}", (int)data.cfgPlayPeak), "guild");
                textChat.text = I18n.Instance.t(string.Format("guild_chat_{0:D2}", (int)data.cfgChat), "guild");
                textJoinRule.text = I18n.Instance.t(string.Format("guild_join_rule_{0:D2}", (int)data.cfgJoinRule), "guild");
                textTerrain.text = I18n.Instance.t(string.Format("terrain_region_{0:D2}", (int)data.cfgTerrain), "guild");
                textLocaleId.text = I18n.Instance.GetTextFromLocaleId(data.cfgLocaleId);
                textIntroduction.text = data.intro;
                // The net effect of these six calls is that the chat and play-peak rows end up
                // shown and the terrain and locale rows hidden.
                textChat.transform.parent.gameObject.SetActive(false);
                textPlayPeak.transform.parent.gameObject.SetActive(false);
                textTerrain.transform.parent.gameObject.SetActive(false);
                textLocaleId.transform.parent.gameObject.SetActive(false);
                textChat.transform.parent.gameObject.SetActive(true);
                textPlayPeak.transform.parent.gameObject.SetActive(true);

                //アイコン
                foreach (Transform trn in trnGuildIcon)
                {
                    // Old emblem icons are destroyed before the new one is parented, so only the
                    // new icon remains after Unity's end-of-frame destruction.
                    Destroy(trn.gameObject);
                }
                GuildIcon icon = GuildHelper.CreateIcon(data);
                icon.transform.SetParent(trnGuildIcon, false);

                // The button is disabled for the master role, whose leave click only opens an
                // explanatory popup.
                tdLeftButton.SetActive(guild.playerRole == GuildConst.ROLE.MASTER ? false : true);

                int exp = data.displayNextExp;
                int displayEx = data.displayExp;

                // When the next-level exp is 0 or already equals the shown exp, the text is empty
                // and the gauge is full. Otherwise exp 200 with displayEx 50 shows 150 remaining
                // and scales the gauge to 0.25, and a negative displayEx is drawn as 0.
                textNextGuildLevel.text = (exp == 0 || exp == displayEx) ? string.Empty : string.Format(I18n.Instance.t("remain_exp_to_next_guild_level", "guild"), exp - displayEx);
                goExpGauge.transform.localScale = new Vector2((exp == 0 || exp == displayEx) ? 1.0f : (float)(displayEx < 0 ? 0 : displayEx) / exp, goExpGauge.transform.localScale.y);

                string activeRanking = string.Empty;

                if (data.isAggregatingRanking)
                {
                    activeRanking = I18n.Instance.t("aggregating_ranking", "guild");
                }
                else
                {
                    // A best ranking of 0 is shown as a dash in the place format.
                    if (data.bestRanking == 0)
                    {
                        activeRanking = string.Format(I18n.Instance.t("place"), "-");
                    }
                    else
                    {
                        activeRanking = string.Format(I18n.Instance.t("place"), data.bestRanking);
                    }
                }

                textActiveRanking.text = activeRanking;
            }
        }

        /// <summary>
        /// クリック処理(ギルドから脱退)
        /// </summary>
        public void OnLeaveGuild()
        {
            SoundPlayer.Instance.PlayButtonOK();
            if (guild.playerRole == GuildConst.ROLE.MASTER)
            {
                // A master gets a popup parented under the main screen, and the method returns
                // without leaving the guild.
                RecommendPopup popup = RecommendPopup.Show(750.0f, 350f);
                popup.SetContents(RecommendPopup.Type.GUILD_LEFT_FOR_MASTER);
                popup.SetTransformParent(main.transform);
                return;
            }
            main.LeaveGuild();
        }

        public void OnCopy()
        {
            SoundPlayer.Instance.PlayButtonOK();
            // Copies the guild id through a Java helper class. Any exception, such as when the
            // Android bridge is unavailable, is swallowed, and the copied message still shows.
            try
            {
                const string AndroidNativeHelperClass = "jp.co.atm.vcon.NativeHelper";

                using (AndroidJavaObject ajc = new AndroidJavaObject(AndroidNativeHelperClass))
                {
                    ajc.CallStatic("SetClipBoard",data.guildId.ToString());
                }

            }
            catch (System.Exception) { }
            MessageBox.Show(I18n.Instance.t("message_copied"));
        }
    }
}
