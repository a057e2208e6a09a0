/*
 * Fills in a guild flag: level text, a base plate sprite that differs for the player's own guild
 * and for other guilds, an emblem badge, the guild name and a rank image. The GuildData overload
 * compares the guild with the player's guild from GameManager to decide ownership, then forwards
 * the fields to the detailed overload. The detailed overload runs at most once per component.
 * Later calls return immediately, so the badge is created only once and the flag keeps its first
 * data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /// <summary>
    /// ギルド旗.
    /// </summary>
    public class GuildFlag : MonoBehaviour
    {
        /// <summary>
        /// ギルド旗の滞型プレート
        /// </summary>
        [SerializeField]
        private Image guildFlagBaseImage;
        /// <summary>
        /// ギルドバッジの親トランスフォーム
        /// </summary>
        [SerializeField]
        private Transform guildIconRoot;
        /// <summary>
        /// ギルドのレベルテキスト
        /// </summary>
        [SerializeField]
        private Text guildLevelText;
        /// <summary>
        /// ギルド名のテキスト
        /// </summary>
        [SerializeField]
        private Text guildNameText;
        /// <summary>
        /// ギルドのランク画像
        /// </summary>
        [SerializeField]
        private Image guildRankImage;
        /// <summary>
        /// ギルドのランクスプライト
        /// </summary>
        [SerializeField]
        private List<Sprite> guildRankSprite = new List<Sprite>();
        /// <summary>
        /// 自ギルド用の滞型プレートスプライト
        /// </summary>
        [SerializeField]
        private Sprite ownGuildFlagSprite;
        /// <summary>
        /// 他ギルド用の滞型プレートスプライト
        /// </summary>
        [SerializeField]
        private Sprite otherGuildFlagSprite;

        /// <summary>
        /// 初期化済みフラグ
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="_guildData">ギルド情報</param>
        public void Initialize(GuildData _guildData)
        {
            // The guild counts as the player's own only when the player's guild is loaded and its
            // id matches. In every other case the other-guild plate is used.
            bool isOwn = false;
            var guild = GameManager.GetGuild();
            if (guild != null && guild.IsInitialized() && guild.playerGuild.guildId == _guildData.guildId)
            {
                isOwn = true;
            }

            this.Initialize(_guildData.level, _guildData.name, _guildData.guildBattleRank, _guildData.emblemEquipmentId, _guildData.emblemSkillId, isOwn);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="_guildLevel">ギルドレベル</param>
        /// <param name="_guildName">ギルド名</param>
        /// <param name="_guildRank">ギルドランク</param>
        /// <param name="_emblemEquipmentId">ギルドエンブレム</param>
        /// <param name="_emblemSkillId">ギルドエンブレム効果</param>
        public void Initialize(int _guildLevel, string _guildName, int _guildRank, int _emblemEquipmentId, int _emblemSkillId, bool _isOwn)
        {
            // Only the first call has any effect; to show different data, use a new flag instance.
            if (this.isInitialized)
            {
                return;
            }

            this.guildLevelText.text = I18n.Instance.t("lv_with_param", string.Empty).Replace("{0}", _guildLevel.ToString());

            if (_isOwn)
            {
                this.guildFlagBaseImage.sprite = this.ownGuildFlagSprite;
            }
            else
            {
                this.guildFlagBaseImage.sprite = this.otherGuildFlagSprite;
            }

            // A new badge object is created and parented under guildIconRoot.
            GuildIcon guildBadge = GuildHelper.CreateIcon(_emblemEquipmentId, _emblemSkillId);
            (guildBadge.transform as RectTransform).sizeDelta = new Vector2(140, 140);
            guildBadge.transform.SetParent(this.guildIconRoot, false);

            this.guildNameText.text = _guildName;

            // Rank is 1-based against the sprite list. With 3 sprites, rank 1 uses index 0 and
            // rank 3 uses index 2. Rank 0 or rank 4 hides the rank image instead.
            if (_guildRank - 1 >= 0 && _guildRank -1 < this.guildRankSprite.Count)
            {
                this.guildRankImage.sprite = this.guildRankSprite[_guildRank - 1];
            }
            else
            {
                this.guildRankImage.gameObject.SetActive(false);
            }

            // The flag is set only after every field has been filled.
            this.isInitialized = true;
        }
    }
}
