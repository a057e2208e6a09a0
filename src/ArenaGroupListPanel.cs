/*
 * One row in the group list. It shows a group's number and requirement, and tints itself grey when
 * the player's highest rank is outside the group's bounds or the move state is not OK. Initialize
 * reads HighestArenaRank from the list view, so the list must set its properties before it builds
 * rows. A click opens the confirm popup with the list's stored values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class ArenaGroupListPanel : MonoBehaviour
    {
        #region EDITABLE VARIABLES
        [SerializeField]
        Image PanelImage;
        [SerializeField]
        Text groupNumberText;
        [SerializeField]
        Text GroupRequireText;
        #endregion

        private ArenaGroupListUIView arenaGroupListUIView;
        private ArenaGroupInfo arenaGroupInfo;
        private float ArenaChangeTimeSinceLevelLoad;

        #region METHODS
        public void Initialize(ArenaGroupListUIView _arenaGroupListUIView, ArenaGroupInfo _arenaGroupInfo)
        {
            arenaGroupListUIView = _arenaGroupListUIView;
            arenaGroupInfo = _arenaGroupInfo;

            groupNumberText.text = I18n.Instance.t("group").Replace("{0}", _arenaGroupInfo.GroupNo.ToString());

            // Passing true selects the newline variant of the requirement template; the confirm
            // popup uses the single-line one.
            GroupRequireText.text = _arenaGroupInfo.RequireText(true);
            if (arenaGroupInfo.IsRequired(_arenaGroupListUIView.HighestArenaRank) 
                && arenaGroupInfo.CanMove)
            {
                PanelImage.color = Color.white;
            }
            else
            {
                // The grey tint is only visual: OnClickPanel does not check it, and the confirm
                // popup decides whether OK is allowed.
                PanelImage.color = new Color(0.5f, 0.5f, 0.5f);
            }
        }

        public void OnClickPanel()
        {
            SoundPlayer.Instance.PlayButtonOK();
            // The confirm popup goes under the list popup's parent and receives the list popup, so
            // its OK can close both.
            ArenaGroupChangeConfirmPopup.Show(arenaGroupListUIView.popup.transform.parent, arenaGroupListUIView.popup, arenaGroupInfo, arenaGroupListUIView.HighestArenaRank, arenaGroupListUIView.ArenaChangeTimeSinceLevelLoad, arenaGroupListUIView.GroupType);
        }
        #endregion
    }
}
