/*
 * Shows the player's level, name, experience gauge and avatar icon in the home header, and opens
 * the player profile popup when the icon is tapped. Start runs the Initialize coroutine, which
 * waits until game data and translations are ready. It then creates the icon, fills the fields
 * from the current player and registers this object with SceneManager as a disposable. The first
 * tap registers this object's packet handler, and each tap sends request 214. ReceivePlayerProfile
 * turns the reply into a popup, and Dispose unregisters the handler.
 */
using UnityEngine; 
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

namespace Saga {
	public class HomePlayerInfo : MonoBehaviour, Player.IChangeExpListener, Player.IChangeSymbolListener, System.IDisposable, NotifyHandler.INotifyListener {
		[SerializeField]
		private GameObject frame;

		[SerializeField]
		private GameObject playerLevel;

        [SerializeField]
		private GameObject playerName;

        [SerializeField]
		private Transform trnAvatar;

        [SerializeField]
		private RectTransform gauge;

        private SessionBase.EventHandler packetDispatchHandler;
        private AvatarIcon avatarIcon;
        private Text playerLevelText;
        private Text playerNameText;

		private void Awake() {
			// The Text components are cached here because ChangeLevel and ChangePlayerName write
			// to them during Initialize.
			playerLevelText = playerLevel.GetComponent<Text>();
			playerNameText = playerName.GetComponent<Text>();
		}

		private void Start() {
			StartCoroutine("Initialize");
		}

		private IEnumerator Initialize() {
			// Polls once per frame until both game data and preloaded translations exist, since
			// the steps below read both.
			while(!GameManager.Instance.IsInitializedGameData || !I18n.Instance.IsPreLoaded()) {
				yield return null;
			}
            avatarIcon = AvatarHelper.CreateIcon(GameManager.GetPlayer(), _icon => {
                // アイコンタッチ
                ShowPopupPlayerInformation();
            });
            avatarIcon.transform.SetParent(trnAvatar, false);
            avatarIcon.transform.localScale = Vector3.one * 0.64f;

			ChangeCurrentExp(GameManager.GetPlayer().currentExp);
			ChangeLevel(GameManager.GetPlayer().level);
			ChangePlayerName(GameManager.GetPlayer().name);
            ChangeIconId(GameManager.GetPlayer().iconId);
            ChangeIconFrameId(GameManager.GetPlayer().iconFrameId);

            SceneManager.Instance.SetDisposable(this);
		}

		public void ChangeCurrentExp(int _param) {
			int nextExp = Mathf.Max(GameManager.GetPlayer().toNextExp(0), 0);
			// The gauge is filled by scaling its x axis to currentExp over the toNextExp(0) value,
			// clamped to 0..1, with 0 when either is not positive. Example: 30 of 120 gives 0.25,
			// and 150 of 120 clamps to 1.
			gauge.localScale = new Vector2(Mathf.Min((nextExp > 0 && _param > 0) ? (float)_param / nextExp : 0, 1), 1);
		}

		public void ChangeToNextExp(int _param) {
		}

		public void ChangeLevel(int _param) {
			playerLevelText.text = string.Format(I18n.Instance.t("lv_with_param"), _param.ToString());
		}

		public void ChangePlayerName(string _param)
		{
			playerNameText.text = _param;
		}

        public void ChangeIconId(int _param)
        {
            // Calls that arrive before Initialize has created the icon are ignored.
            if (avatarIcon != null)
            {
                avatarIcon.SetFaceImage(_param);
            }
        }

        public void ChangeIconFrameId(int _param)
        {
            if (avatarIcon != null)
            {
                avatarIcon.SetFrameImage(_param);
            }
        }

        /// <summary>
        /// プレイヤー情報描画.
        /// </summary>
        public void ShowPopupPlayerInformation()
        {
            // The handler is created and registered on the first tap and reused on later taps.
            if (packetDispatchHandler == null)
            {
                packetDispatchHandler = Network.Instance.GetPacketHandler(this);
                Network.Instance.RegisterPacketHandler(packetDispatchHandler);
            }

            SoundPlayer.Instance.PlayButtonOK();

            // The loading overlay stays up until ReceivePlayerProfile hides it.
            LoadingManager.Instance.ShowLoading(1f);

            Network.Instance.GameServer.Send(PacketMessage.Create(214));
        }

        #region パケット受信関数定義

        /// <summary>プレイヤープロフィールのレスポンス受信.</summary>
        /// <param name="_msg">_msg.</param>
        [PacketDispatch(214)]
        public PacketResult ReceivePlayerProfile(IMessage _msg)
        {
            // Loading is hidden before the state check, so it is also cleared when the request
            // fails. A failed reply returns the result that asks for a failure popup and scene
            // reload.
            LoadingManager.Instance.HideLoading();
            if (!_msg.IsStateOK)
            {
                return PacketResult.POPUP_FAILURE_SCENE_RELOAD;
            }

            var _popup = PlayerInformationPopup.Show();
            // The popup gets the raw reply data and is placed under the same parent as this
            // header.
            _popup.SetContents(_msg.MessageData, transform.parent);
            _popup.transform.SetParent(transform.parent, false);

            return PacketResult.SUCCESS;
        }

        #endregion


        #region implement Disposable

        public void Dispose()
        {
            // Removes the handler added by ShowPopupPlayerInformation. This object was registered
            // with SceneManager as a disposable in Initialize.
            Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
        }

        #endregion
    }
}
