using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// Asks the player for a name during a tutorial story and sends it to the server. The action
	/// runs, and the popup closes, once the server has accepted the name.
	/// </summary>
	public class TutorialDecideNamePopup : Popup
	{
		private const string PREFAB_PATH = "Additional/Tutorial/TutorialDecideNamePopup";

		private InputField inputName;
		private Action onDecided;
		private SessionBase.EventHandler packetDispatchHandler;

		public static TutorialDecideNamePopup Show(Transform _parent, Action _onDecided)
		{
			TutorialDecideNamePopup _popup = Popup.Create(600f, 400f, (GameObject _gameObject) =>
			{
				return _gameObject.AddComponent<TutorialDecideNamePopup>();
			}) as TutorialDecideNamePopup;

			_popup.transform.SetParent(_parent, false);
			_popup.SetContents(_onDecided);
			return _popup;
		}

		/// <summary>
		/// The prefab has an "InputField" and a "DecideButton" child.
		/// </summary>
		private void SetContents(Action _onDecided)
		{
			onDecided = _onDecided;
			packetDispatchHandler = Network.Instance.GetPacketHandler(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			// Without the prefab the popup stays open but empty.
			if (!ResourceManager.Instance.IsExist(PREFAB_PATH))
			{
				return;
			}

			ResourceManager.Instance.GetAssetBundle(PREFAB_PATH, AssetType.COMMON, false, (_ab) =>
			{
				if (this == null || contents == null)
				{
					return;
				}

				GameObject _go = Instantiate(_ab) as GameObject;
				if (_go == null)
				{
					return;
				}
				_go.transform.SetParent(contents.transform, false);

				inputName = _go.transform.Find("InputField").GetComponent<InputField>();
				inputName.text = GameManager.GetPlayer().name;
				_go.transform.Find("DecideButton").GetComponent<Button>().onClick.AddListener(OnDecide);
			});
		}

		/// <summary>
		/// An empty or too long name is refused here; any other name goes to the server.
		/// </summary>
		private void OnDecide()
		{
			string name = inputName.text;
			if (name == string.Empty)
			{
				return;
			}
			if (!Utility.CheckCharacters(name, PlayerConst.CHARACTER_NAME_MAX))
			{
				MessageBox.Show(string.Format(I18n.Instance.t("error_character_limit_over_with_num", "error"), PlayerConst.CHARACTER_NAME_MAX));
				return;
			}

			SoundPlayer.Instance.PlayButtonOK();
			LoadingManager.Instance.ShowLoading(1f);
			Network.Instance.GameServer.Send(PacketMessage.Create(PacketConst.PK_PLAYER_CHANGE_NAME, new Dictionary<string, object>
			{
				{ "name", name }
			}));
		}

		[PacketDispatch(PacketConst.PK_PLAYER_CHANGE_NAME)]
		public PacketResult ReceiveChangePlayerName(IMessage _msg)
		{
			LoadingManager.Instance.HideLoading();

			// A refused name leaves the popup open for another try.
			if (!_msg.IsStateOK)
			{
				MessageBox.Show(_msg.StateCode);
				return PacketResult.SUCCESS;
			}

			if (onDecided != null)
			{
				onDecided();
				onDecided = null;
			}
			Hide();
			return PacketResult.SUCCESS;
		}

		private void OnDestroy()
		{
			if (packetDispatchHandler != null)
			{
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				packetDispatchHandler = null;
			}
		}
	}
}
