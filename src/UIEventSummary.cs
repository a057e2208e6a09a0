/*
 * Sets up the home screen's event summary button from an EventSummaryHomeData. It shows the unread
 * badge, the reward mark, the effect and the finished mark, greys the button for a finished event,
 * and loads the event's sprite sheet to skin all four images. isLoaded turns true on every path,
 * including the ones that hide the button, and the press handler ignores taps until then. A tap
 * opens the event summary scene for the stored eventSummaryId.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	//---------------------------------------------------------------------
	public class UIEventSummary : MonoBehaviour
	//---------------------------------------------------------------------
	{
		[SerializeField]
		private Image eventSummaryButtonImage;			// イベントサマリーボタン画像
		[SerializeField]
		private Image eventSummaryButtonEffect;			// イベントサマリーボタンエフェクト
		[SerializeField]
		private Image rewardImage;						// 報酬があることを表す画像
		[SerializeField]
		private Image endEventImage;					// 終了イベントの場合、表示する画像
		[SerializeField]
		private GameObject badge;						// 未読を表すバッジ
		[SerializeField]
		private Material GrayScaleMaterial;				// ボタンのマテリアル

		/// <summary>
		/// Set on every exit from SetEventSummaryButton and in its load callback. It is public, so
		/// other code can check whether setup has finished.
		/// </summary>
		public bool isLoaded { get; private set; }			// 読み込み完了したかどうか

		private int eventSummaryId;



		//---------------------------------------------------------------------
		private void Awake()
		//---------------------------------------------------------------------
		{
			isLoaded = false;
		}



		// MARK :- イベントサマリーボタン設定

		//---------------------------------------------------------------------
		// イベントサマリーボタンを設定
		public void SetEventSummaryButton (EventSummaryHomeData _eventSummaryHomeData)
		//---------------------------------------------------------------------
		{
			// The button is hidden when there is no data, no close time remains, or any of the
			// three overlay references is unassigned.
			if (_eventSummaryHomeData == null
				|| _eventSummaryHomeData.closeRemainTime <= 0
				|| rewardImage == null
				|| endEventImage == null
				|| badge == null
			) {
				// ボタンを非表示にして終了
				eventSummaryButtonImage.gameObject.SetActive(false);
				isLoaded = true;
				return;
			}

			// イベントサマリーIDを取得
			eventSummaryId = _eventSummaryHomeData.eventSummaryId;

			// 各表示
			badge.SetActive(_eventSummaryHomeData.existBadge);				// 未読バッジ
			rewardImage.gameObject.SetActive(_eventSummaryHomeData.existRewards);			// 配布ありマーク
			eventSummaryButtonEffect.gameObject.SetActive(!_eventSummaryHomeData.eventFinished);		// ボタンエフェクト
			endEventImage.gameObject.SetActive(_eventSummaryHomeData.eventFinished);				// イベント終了マーク

			// 終了イベントの場合はグレースケール
			if (_eventSummaryHomeData.eventFinished)
			{
				// Only the button is greyed; the overlay images keep their own materials.
				eventSummaryButtonImage.material = GrayScaleMaterial;
			}


			// 画像を取得
			var eventSummaryAtlasName = "home";
			// Example: id 12 asks I18n for the image path of "EventSummary/Res_12/home".
			var eventSummaryAtlasPath = I18n.Instance.GetImagePath ("EventSummary/Res_" + _eventSummaryHomeData.eventSummaryId.ToString() + "/" + eventSummaryAtlasName);
			// A missing sheet hides the button instead of showing it without its art.
			if (!Singleton<ResourceManager>.Instance.IsExist(eventSummaryAtlasPath))
			{
				// ボタンを非表示にして終了
				eventSummaryButtonImage.gameObject.SetActive(false);
				isLoaded = true;
				return;
			}

			// 既に取得済みの場合
			if (Singleton<ResourceManager>.Instance.GetLoadingState(eventSummaryAtlasPath) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
			{
				// 画像を設定
				SetAtlasImages(eventSummaryAtlasPath, eventSummaryAtlasName);

				// ボタンを表示にして終了
				eventSummaryButtonImage.gameObject.SetActive(true);
				isLoaded = true;
				return;
			}

			// Otherwise the sheet loads asynchronously, and the button appears only in the
			// callback, after its sprites are set.
			Singleton<ResourceManager>.Instance.GetAssetBundle(
				eventSummaryAtlasPath,
				AssetType.SPRITESHEET,
				false,
				(Object _res) => {
					// 画像を設定
					SetAtlasImages(eventSummaryAtlasPath, eventSummaryAtlasName);

					// ボタンを表示状態に
					eventSummaryButtonImage.gameObject.SetActive(true);
					isLoaded = true;
				},
				false);
		}

		//---------------------------------------------------------------------
		// アトラス画像を設定
		private void SetAtlasImages(string _resourceAtlasPath, string _resourceAtlasName)
		//---------------------------------------------------------------------
		{
			// Each image takes the sub-sprite with the matching name. Array.Find returns null when
			// no name matches, which leaves that image without a sprite.
			Object[] res = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite> (_resourceAtlasPath, _resourceAtlasName);
			eventSummaryButtonImage.sprite = (Sprite)System.Array.Find<Object>(res, item => item.name == "btn_collabo");
			rewardImage.sprite = (Sprite)System.Array.Find<Object>(res, item => item.name == "icon_reward");
			eventSummaryButtonEffect.sprite = (Sprite)System.Array.Find<Object>(res, item => item.name == "btn_eff");
			endEventImage.sprite = (Sprite)System.Array.Find<Object>(res, item => item.name == "txt_base");
		}



		// MARK :- イベント

		//---------------------------------------------------------------------
		// イベントサマリーボタンを押した時
		public void OnPressEventSummaryButton()
		//---------------------------------------------------------------------
		{
			// Taps made before setup finishes are ignored.
			if (!isLoaded)
				return;

			SoundPlayer.Instance.PlayButtonOK();
			// The id is handed to the next scene under the key event_summary_id.
			SceneManager.Instance.LoadScene(SceneManager.SceneId.EVENT_SUMMARY,
				new Dictionary<string, object>() { { "event_summary_id", eventSummaryId } });
		}
	}
}
