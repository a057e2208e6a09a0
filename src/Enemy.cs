/*
 * Requests enemy or king character details from the game server and shows them in an information
 * popup. ShowInformation and ShowKingInformation each show loading, register this instance's
 * packet handler, hand the instance to SceneManager as a disposable and send a request. The
 * matching PacketDispatch method unregisters the handler, builds a Character from the reply and
 * passes it to the static ShowInformation. That method loads the popup asset and hides loading
 * once the popup is shown. Dispose unregisters the handler and unloads that asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class Enemy : Character, IDisposable
	{
		/// <summary>
		/// 敵詳細表示処理
		/// </summary>
		private SessionBase.EventHandler packetDispatchHandler;

		/// <summary>
		/// 敵インフォメーション表示用アセットパス
		/// </summary>
		private static string enemyInformationPath = "Additional/UI/Characters/EnemyInformation";

		/// <summary>
		/// ドロップアイテム表示用リスト
		/// </summary>
		public List<int> dropItems = new List<int>();

//----------------------------------------------------------------
// public functions
//----------------------------------------------------------------

		public static Enemy Create(Dictionary<string, object> _data)
		{
			// Passes a CharacterEquipmentDisposable to the factory together with the data.
			return InstanceFactory<Enemy>.Create(_data, new CharacterEquipmentDisposable());
		}

		/// <summary>
		/// 敵インフォメーション表示
		/// </summary>
		public void ShowInformation(int _enemyId, int _level, int _star)
		{
			// Loading stays visible until a receiver hides it on failure, or until the popup load
			// callback hides it on success.
			LoadingManager.Instance.ShowLoading(1f);
			packetDispatchHandler = Network.Instance.GetPacketHandler<Enemy>(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			// Handing this IDisposable to SceneManager ties the cleanup in Dispose to the scene
			// manager as well as to the reply.
			SceneManager.Instance.SetDisposable(this);

			// The reply to packet 312 is routed to ReceiveInformation through its PacketDispatch
			// attribute.
			Network.Instance.GameServer.Send(PacketMessage.Create(312,
				new Dictionary<string, object>()
				{
					{"enemy_id", _enemyId},
					{"level", _level},
					{"star", _star}
				}));
		}

        [PacketDispatch(312)]
        public PacketResult ReceiveInformation(IMessage _msg)
        {
            // Unregistering comes first, so the handler is removed on every outcome, including
            // failure.
            Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
            if (_msg.MessageData.ContainsKey("enemy"))
            {
                Dictionary<string, object> characterParam = (Dictionary<string, object>)_msg.MessageData["enemy"];
                Character _chara = Character.Create(characterParam);
                // A null Character only hides loading, and the method still returns SUCCESS, so no
                // failure popup appears in that case.
                if (_chara != null)
                {
                    ShowInformation(_chara);
                }
                else
                {
                    LoadingManager.Instance.HideLoading();
                }
            }
            else
            {
                // A reply without the enemy key hides loading and returns POPUP_FAILURE.
                LoadingManager.Instance.HideLoading();
                return PacketResult.POPUP_FAILURE;
            }

            return PacketResult.SUCCESS;
        }

		/// <summary>
		/// Follows the same flow as the instance ShowInformation but sends packet 8020 with a king
		/// id. Its reply arrives at ReceiveKingInformation.
		/// </summary>
		public void ShowKingInformation(int _kingId)
		{
			LoadingManager.Instance.ShowLoading(1f);
			packetDispatchHandler = Network.Instance.GetPacketHandler<Enemy>(this);
			Network.Instance.RegisterPacketHandler(packetDispatchHandler);

			SceneManager.Instance.SetDisposable(this);

			Network.Instance.GameServer.Send(PacketMessage.Create(8020,
				new Dictionary<string, object>()
				{
					{"king_id", _kingId}
				}));
		}

        [PacketDispatch(8020)]
        public PacketResult ReceiveKingInformation(IMessage _msg)
        {
            Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
            // Mirrors ReceiveInformation, except the character data sits under
            // king_character_info.
            if (_msg.MessageData.ContainsKey("king_character_info"))
            {
                Dictionary<string, object> characterParam = (Dictionary<string, object>)_msg.MessageData["king_character_info"];
                Character _chara = Character.Create(characterParam);
                if (_chara != null)
                {
                    ShowInformation(_chara);
                }
                else
                {
                    LoadingManager.Instance.HideLoading();
                }
            }
            else
            {
                LoadingManager.Instance.HideLoading();
                return PacketResult.POPUP_FAILURE;
            }

            return PacketResult.SUCCESS;
        }

		public static void ShowInformation(Character _character)
		{
			// UIRoot is looked up before the asset loads and is captured by the callback, which
			// passes it to EnemyInformationPopup.Show.
			Transform UIRoot = GameObject.Find("UIRoot").transform;

			// The prefab is fetched and instantiated only inside the load callback, once the
			// bundle is available. HideLoading runs only there on this path.
			ResourceManager.Instance.GetAssetBundle(enemyInformationPath, AssetType.COMMON, false, (_ab) => {
				GameObject obj = GameObject.Instantiate(ResourceManager.Instance.Fetch(enemyInformationPath) as GameObject);
				EnemyInformationUIView view = obj.GetComponent<EnemyInformationUIView>();

				EnemyInformationPopup.Show(_character,UIRoot,view);
				LoadingManager.Instance.HideLoading();
			}, false);

			// The OK sound plays at once and does not wait for the asset load.
			SoundPlayer.Instance.PlayButtonOK();
		}

		public void Dispose()
		{
			// Releases both the handler registered by the request methods and the asset loaded by
			// the static ShowInformation.
			Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
			ResourceManager.Instance.Unload(enemyInformationPath);
		}
	}
}
