/*
 * Holds one arena group's number, rank bounds and move state, and derives from them whether a
 * player qualifies and the text that describes the requirement. A rank bound of 0 or less means
 * that side has no bound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class ArenaGroupInfo
    {
        #region METHODS
        public ArenaGroupInfo(int _groupNo, int _orverHighestArenaRank, int _underHighestArenaRank, int _moveState)
        {
            GroupNo = _groupNo;
            OrverHighestArenaRank = _orverHighestArenaRank;
            UnderHighestArenaRank = _underHighestArenaRank;
            MoveState = _moveState;
        }
        #endregion

        public int GroupNo { get; private set; }
        public int OrverHighestArenaRank { get; private set; }
        public int UnderHighestArenaRank { get; private set; }
        public int MoveState { get; private set; }
        /// <summary>
        /// True only for STATE_OK; the joined, full and out-of-condition codes that the confirm
        /// popup checks all count as not movable.
        /// </summary>
        public bool CanMove { get { return MoveState == StateConst.STATE_OK; } }

        #region METHODS
        public bool IsBelong(int _groupNo)
        {
            return GroupNo == _groupNo;
        }

        /// <summary>
        /// A bound of 0 or less is skipped. With OrverHighestArenaRank 100 and
        /// UnderHighestArenaRank 10, ranks 10 through 100 pass, 101 fails the first check and 9
        /// fails the second, so both ends are inclusive.
        /// </summary>
        public bool IsRequired(int _highestArenaRank)
        {
            if (OrverHighestArenaRank > 0 && OrverHighestArenaRank < _highestArenaRank)
            {
                return false;
            }

            if (UnderHighestArenaRank > 0 && UnderHighestArenaRank > _highestArenaRank)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Joined groups get a fixed message whatever their bounds. Otherwise each set bound adds a
        /// fragment, "orver_num" then "under_num", joined with no separator, and the joined text
        /// fills {0} of the chosen template.
        /// </summary>
        public string RequireText(bool _newline = false)
        {
            if (MoveState == StateConst.STATE_ARENA_MOVE_GROUP_IS_JOINED
                || MoveState == StateConst.STATE_GRAND_ARENA_MOVE_GROUP_IS_JOINED)
            {
                return I18n.Instance.t("area_group_is_joined");
            }
            var result = string.Empty;
            if (_newline)
            {
                result = I18n.Instance.t("area_group_require_newline");
            }
            else {
                result = I18n.Instance.t("area_group_require");
            }

            var temp = string.Empty;
            if(OrverHighestArenaRank > 0)
            {
                temp += I18n.Instance.t("orver_num").Replace("{0}", OrverHighestArenaRank.ToString());
            }
            if (UnderHighestArenaRank > 0)
            {
                temp += I18n.Instance.t("under_num").Replace("{0}", UnderHighestArenaRank.ToString());
            }
            // With neither bound above 0, the template is dropped and an empty string is returned;
            // callers hide or blank their requirement label on this.
            if (StringCommon.IsNullOrEmpty(temp))
            {
                return string.Empty;
            }

            return result.Replace("{0}", temp);
        }
        #endregion
    }
}
