/*
 * Runs the rotating event banner. CheckBanner asks the server for the current events.
 * ReceiveEventList keeps the entries whose localized banner image exists, loads those sprites and
 * shows the first one. Update then swaps to the next sprite every NEXT_BANNER_TIMER seconds with a
 * fade out and a fade in, and a tap opens the event scene. spriteArray and eventStoreData are
 * filled side by side, one event entry per shown sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using uTools;

namespace Saga
{
	public class UIEventBanner : MonoBehaviour, System.IDisposable
	{
		const float NEXT_BANNER_TIMER = 4.0f;

		[SerializeField]
		UnityEngine.UI.Button bannerButton;
		[SerializeField]
		uTweenAlpha tweenAlpha;

		List<Sprite> spriteArray = new List<Sprite>();
		List<Dictionary<string, object>> eventStoreData = new List<Dictionary<string, object>>();

		SessionBase.EventHandler packetDispatchHandler;
		Dictionary<string, AssetType> loadList = new Dictionary<string, AssetType>();

		private float timerCount;
		private int currentBannerIndex;

		/// <summary>
		/// Set by CheckBanner and cleared at the end of the sprite load callback.
		/// </summary>
		public bool waitinig { get; protected set; }

		//---------------------------------------------------------
		void Awake()
		//---------------------------------------------------------
		{
			if (packetDispatchHandler == null)
			{
				packetDispatchHandler = Network.Instance.GetPacketHandler<UIEventBanner>(this);
				Network.Instance.RegisterPacketHandler(packetDispatchHandler);
			}
			waitinig = false;

			// Removing the existing listeners first leaves onPressButton as the only listener
			// added from code.
			bannerButton.onClick.RemoveAllListeners();
			bannerButton.onClick.AddListener(onPressButton);
			// Stays hidden until StartBanner has a sprite to show.
			bannerButton.gameObject.SetActive(false);
		}
		/// <summary>
		/// バナーのステートがなにもなしのやつ
		/// </summary>
		private void EventBannerNone()
		{
			bannerButton.gameObject.SetActive(false);
		}

		void Start()
		{
			timerCount = NEXT_BANNER_TIMER;
		}

		void Update()
		{
			// Nothing rotates until at least one sprite has loaded.
			if (spriteArray.Count == 0)
				return;

			// The check comes before the decrement, so each switch happens on the first frame
			// after the timer reaches 0 or below. With the 4-second timer, that is about one
			// switch every 4 seconds.
			if (timerCount <= 0)
			{
				timerCount = NEXT_BANNER_TIMER;
				NextBanner();
			}
			timerCount -= Time.deltaTime;
		}

		void NextBanner()
		{
			// アニメーション終了後に次のイベントを表示
			currentBannerIndex++;
			// The index wraps around: with 3 sprites it runs 0, 1, 2, 0.
			if (spriteArray.Count <= currentBannerIndex)
				currentBannerIndex = 0;

			// Clearing first stops listeners from earlier switches from firing again.
			tweenAlpha.onFinished.RemoveAllListeners();
			tweenAlpha.onFinished.AddListener(() =>
			{
				// アニメーションしてバナー始める
				bannerButton.GetComponent<Image>().sprite = spriteArray[currentBannerIndex];
				// The listener removes itself before the fade in, so the end of the fade in does
				// not trigger another sprite swap.
				tweenAlpha.onFinished.RemoveAllListeners();
				tweenAlpha.PlayForward();
				tweenAlpha.ResetToBeginning();
			});
			// アニメーションでバナーフェードアウトさせる
			tweenAlpha.PlayReverse();
			tweenAlpha.ResetToBeginning();
		}

		/// <summary>
		/// バナーを始める
		/// </summary>
		private void StartBanner()
		{
			// Always starts from the first loaded sprite; from here the timer in Update takes
			// over.
			currentBannerIndex = 0;
			bannerButton.GetComponent<Image>().sprite = spriteArray[currentBannerIndex];
			bannerButton.gameObject.SetActive(true);
		}

		/// <summary>
		/// バナー情報チェック
		/// </summary>
		public void CheckBanner()
		{
			waitinig = true;
			// The answer arrives through ReceiveEventList.
			Network.Instance.GameServer.Send(
				PacketMessage.Create(
					PacketConst.PK_EVENT_TOP,
					null, 30));
		}
		/// <summary>
		/// サーバから取得して更新
		/// </summary>
		/// <param name="_msg"></param>
		/// <returns></returns>
		[PacketDispatch((int)(PacketConst.PK_EVENT_TOP))]
		public PacketResult ReceiveEventList(IMessage _msg)
		{
			// A failed state or a reply without an event key hides the banner and returns
			// POPUP_FAILURE. An event value that is not a list also hides the banner but returns
			// SUCCESS.
			if (!_msg.IsStateOK)
			{
				EventBannerNone();
				return PacketResult.POPUP_FAILURE;
			}

			if (!_msg.MessageData.ContainsKey("event"))
			{
				EventBannerNone();
				return PacketResult.POPUP_FAILURE;
			}

			var bannerList = _msg.MessageData["event"] as List<object>;
			if (bannerList == null)
			{
				EventBannerNone();
				return PacketResult.SUCCESS;
			}
			
			var bannerByPath = new Dictionary<string, Dictionary<string, object>>();
			for (int i = 0; i < bannerList.Count; i++)
			{
				var hashObj = bannerList[i] as Dictionary<string, object>;
				if (hashObj == null)
				{
					continue;
				}

				// Entries missing any of event_id, resources_id or category are skipped, and so
				// are entries whose banner resource does not exist.
				if (!hashObj.ContainsKey("event_id") || !hashObj.ContainsKey("resources_id") || !hashObj.ContainsKey("category"))
				{
					continue;
				}

				// The resource id goes into the localized path as an integer, so two events that
				// share a resources_id map to the same path.
				var banner_path = string.Format(I18n.GetI18nPath("Localized/{LCID}/Event/event_top_{0}_s"), hashObj["resources_id"].ToInt());
				if (!Singleton<ResourceManager>.Instance.IsExist(banner_path))
				{
					continue;
				}

				// Both maps are keyed by path, so a repeated path is loaded once and keeps the
				// first event entry that produced it. loadList is a field and keeps earlier paths
				// until OnDestroy.
				if (!loadList.ContainsKey(banner_path))
					loadList.Add(banner_path, AssetType.SPRITE);
				if (!bannerByPath.ContainsKey(banner_path))
					bannerByPath.Add(banner_path, hashObj);
			}

			Singleton<ResourceManager>.Instance.GetAssetBundle(loadList, false, (_paths) =>
			{
				// エラー
				if (this == null || gameObject == null)
				{
					// A destroyed component compares equal to null under Unity's equality, so a
					// load that finishes after the banner is gone stops here.
					return;
				}

				for (int i = 0; i < _paths.Length; i++)
				{
					// リソースを取得する
					Dictionary<string, object> bannerData;
					// A returned path that has no event entry from this reply is skipped.
					if (!bannerByPath.TryGetValue(_paths[i], out bannerData))
					{
						continue;
					}
					var sprite = Singleton<ResourceManager>.Instance.Fetch<Sprite>(_paths[i]);
					// The sprite and its event entry are appended together only when the fetch
					// succeeds, so the two lists stay index-aligned. For example, if B fails among
					// A, B and C, both lists hold A then C.
					if (sprite != null)
					{
						// The sprite and the event entry are paired by the loaded path.
						spriteArray.Add(sprite);
						// bannerData1 : event_id
						// bannerData2 : category
						eventStoreData.Add(new Dictionary<string, object>()
						{
							{ "event_id", bannerData["event_id"].ToInt() },
							{ "category", bannerData["category"].ToInt() },
						});
					}
				}

				// With no usable sprite the banner stays hidden and Update never rotates it.
				if (spriteArray.Count > 0)
				{
					StartBanner();
				}
				else
				{
					EventBannerNone();
				}

				waitinig = false;

			}, false);

			return PacketResult.SUCCESS;
		}

		//---------------------------------------------------------
		public void OnDestroy()
		//---------------------------------------------------------
		{
			// Unregisters the packet handler before releasing the sprite references.
			Dispose();

			bannerButton.GetComponent<Image>().sprite = null;
			spriteArray.Clear();
			loadList.Clear();
		}

		//---------------------------------------------------------
		public void Dispose()
		//---------------------------------------------------------
		{
			// パケット削除
			if (packetDispatchHandler != null)
			{
				Network.Instance.UnregisterPacketHandler(packetDispatchHandler);
				// Clearing the field makes a second Dispose call do nothing.
				packetDispatchHandler = null;
			}
		}

		public void onPressButton()
		{
			SoundPlayer.Instance.PlayButtonOK();

			// 遷移してイベントTOPいく
			SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT, null);
		}
	}
}
