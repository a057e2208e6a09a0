/*
 * Rating prompt dialog. Show loads the prefab from Resources, stores the three button callbacks
 * and raises the canvas sorting order to 89 so that it draws in front. Button presses are ignored
 * until the image has loaded; after that, each press plays a sound, runs its callback if one was
 * given, destroys the dialog and removes the back key entry added in Awake.
 */
using UnityEngine;

namespace Saga
{
    public class RateMyAppUIView : MonoBehaviour
    {
        private const string DIALOG_PREFAB_NAME = "UI/RateMyApp";

        [SerializeField]
        private I18nImage rateMyAppImage;

        private System.Action OnPressingRateMyAppAction;      // 評価ボタン押下時処理
        private System.Action OnPressingContactAction;        // 問い合わせボタン押下時処理
        private System.Action OnPressingNoAction;             // いいえボタン押下時処理
        private bool isLoaded;

        public static RateMyAppUIView Show(System.Action _onPressingRateMyApp, System.Action _onPressingContact,System.Action _onPressingNo)
        {
            var prefab = Resources.Load<RateMyAppUIView>(DIALOG_PREFAB_NAME);
            var popup = Object.Instantiate(prefab) as RateMyAppUIView;
            popup.OnPressingRateMyAppAction = _onPressingRateMyApp;
            popup.OnPressingContactAction = _onPressingContact;
            popup.OnPressingNoAction = _onPressingNo;
            popup.gameObject.GetComponent<Canvas>().overrideSorting = true;
            popup.gameObject.GetComponent<Canvas>().sortingOrder = 89;
            return popup;
        }

        void Awake()
        {
            // The image becomes fully visible, and the buttons start to work, only when the
            // localized image reports that it has loaded.
            this.rateMyAppImage.loadedAction = () =>
                {
                    this.rateMyAppImage.color = Color.white;
                    this.isLoaded = true;
                };

            // A null back key action is added while the dialog is open, and Close removes it, so
            // every dialog that opens must end through Close to keep the pair matched.
            SceneManager.Instance.AddBackKeyActionEvent(null);
        }

        private void Close()
        {
            GameObject.Destroy(gameObject);
            SceneManager.Instance.RemoveBackKeyActionEvent();
        }

        public void OnPressingRateMyApp()
        {
            // Presses before the image has loaded do nothing, so the dialog cannot be closed
            // before its content shows.
            if(!isLoaded){
                return;
            }
            SoundPlayer.Instance.PlayButtonOK();

            if(OnPressingRateMyAppAction != null){
                OnPressingRateMyAppAction();
            }

            Close();
        }

        public void OnPressingContact()
        {
            if(!isLoaded){
                return;
            }
            SoundPlayer.Instance.PlayButtonOK();

            if(OnPressingContactAction != null){
                OnPressingContactAction();
            }

            Close();
        }

        public void OnPressingNo()
        {
             if(!isLoaded){
                return;
            }
            SoundPlayer.Instance.PlayButtonCancel();

            if(OnPressingNoAction != null){
                OnPressingNoAction();
            }

            Close();
        }
    }
}
