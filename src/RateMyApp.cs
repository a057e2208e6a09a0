/*
 * Shows the app rating dialog at most once. Each of the dialog's three buttons calls Save first,
 * which stores a persistent flag that blocks later calls.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace Saga
{
    /// <summary>
    /// IOSのアプリレート機能
    /// </summary>
    public class RateMyApp : MonoBehaviour
    {
        public static void ShowRateMeDialog()
        {
            // アプリレビュー提出中の場合は表示しない
            if(GameManager.Instance.IsReview)
            {
                return;
            }

            // 既に表示済みの場合は表示しない
            int showRateMyApp =
                EncryptedPlayerPrefs.GetInt("rate_my_app", 0);
            // Any non-zero stored value means a button was pressed before.
            if(showRateMyApp != 0)
            {
                return;
            }

            // 言語データが読み込まれていない場合は表示しない
            if(!I18n.Instance.IsLoaded("main"))
            {
                return;
            }

            // The dialog only opens when the app isn't under review, no earlier answer is stored
            // and the main text set is loaded.
            RateMyAppUIView.Show(OnPressingRateMyApp, OnPressingContact, OnPressingDontShow);
        }

        private static void OnPressingRateMyApp()
        {
            Save();
            NPBinding.Utility.OpenStoreLink(VoxelBusters.NativePlugins.NPSettings.Application.StoreIdentifier);
        }

        private static void OnPressingContact()
        {
            Save();
            // The flag is already saved, so a failed popup still suppresses the dialog.
            InformationPopup popup = InformationPopup.Show(980, 660);
            if(popup == null) return;

            popup.LoadRequestSupport();
        }

        private static void OnPressingDontShow()
        {
            Save();
        }

        /// <summary>
        /// Written and flushed immediately, so the choice survives a restart.
        /// </summary>
        private static void Save()
        {
            EncryptedPlayerPrefs.SetInt("rate_my_app", 1);
            EncryptedPlayerPrefs.Save();
        }
    }
}
