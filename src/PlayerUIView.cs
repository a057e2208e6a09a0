/*
 * Shows one battle participant: name, avatar icon, a four-layer life gauge and an emoticon
 * balloon. Create instantiates the prefab from Resources and runs Initialize, which picks the
 * local or opponent layout. AddEmoticon and ShowEmoticon play the same pop-in, hold and fade
 * sequence as EmoticonBalloonUIView, but on the serialized emoticonBalloon object, peaking at 1.0
 * and resting at 0.8. SetLife fills the gauge and switches colors at low life; UpdateLife only
 * rescales the layers.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Saga
{
	/// <summary>
	/// ユーザー情報表示
	/// </summary>
	public class PlayerUIView : MonoBehaviour, IDisposable
	{
		[SerializeField]
		private GameObject objPlayerName = null;

		[SerializeField]
		private StyledText textPlayerName = null;

		[SerializeField]
		private GameObject objOtherPlayerName = null;

		[SerializeField]
		private StyledText textOtherPlayerName = null;

		[SerializeField]
		private GameObject otherPlayerLife = null;

		[SerializeField]
		private Transform iconEmitter = null;	// アイコン配置

		[HideInInspector]
		public string playerName = string.Empty;
		private int level = 1;

		/// <summary>
		/// Indexed 0 to 3 by UpdateLife and SetLife, so it needs at least four entries; after
		/// Dispose nulls it, neither method can be called.
		/// </summary>
		[SerializeField]
		private LifeGuageEffect[] lifeGuages;	// ライフゲージ

		[HideInInspector]
		public int playerId = 0;			// プレイヤーID

		[HideInInspector]
		public int placement;				// プレイヤーの配置位置

		[SerializeField]
		private GameObject emoticonBalloon;		// エモティコン表示用

		/// <summary>
		/// Owned here: destroyed when a new emoticon replaces it and when ShowEmoticon finishes.
		/// </summary>
		private EmoticonUIView emoticonView;	// エモティコン

		private UnityEngine.UI.Image emoticonImage;	// 表示イメージ
		private UnityEngine.UI.Image balloonImage;	// 吹き出しイメージ

		public static PlayerUIView Create(int _playerId, string _name, int _level, int _iconId, int _frameId, bool _isLocal, int _placement)
		{
			// The prefab at this Resources path must carry a PlayerUIView, or res is null and
			// Initialize throws.
			var go = MonoBehaviour.Instantiate(Resources.Load<GameObject>(@"ConnectBattle/PlayerUIView")) as GameObject;
			var res = go.GetComponent<PlayerUIView>();
			res.Initialize(_playerId, _name, _level, _iconId, _frameId, _isLocal, _placement);
			return res;
		}

		private void Initialize(int _playerId, string _name, int _level, int _iconId, int _frameId, bool _isLocal, int _placement)
		{
			playerId = _playerId;

			// どのプレイヤー？
			this.placement = _placement;

			// プレイヤーのユーザー名を取得
			playerName = _name;

			// The local player's icon is shown at 0.6 scale with the opponent life bar hidden; an
			// opponent gets 0.5 and a balloon moved to (130, 12).
			if(_isLocal) {
				textPlayerName.text = playerName;
				// プレイヤー用の設定
				this.objPlayerName.SetActive(true);
				this.objOtherPlayerName.SetActive(false);
				otherPlayerLife.SetActive(false);
				var icon = AvatarHelper.CreateIcon(_iconId, _frameId, 0);
				if(icon != null) {
					icon.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
					icon.transform.SetParent(iconEmitter, false);
				}
			}
			else {
				textOtherPlayerName.text = playerName;
				// 相手用の設定
				this.objOtherPlayerName.SetActive(true);
				this.objPlayerName.SetActive(false);
				var icon = AvatarHelper.CreateIcon(_iconId, _frameId, 0);
				if(icon != null) {
					icon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					icon.transform.SetParent(iconEmitter, false);
				}

				emoticonBalloon.transform.localPosition = new Vector3(130.0f, 12.0f, 0.0f);
			}
			emoticonBalloon.SetActive(false);
		}


		/// <summary>
		/// 削除時に呼び出し
		/// </summary>
		public void Dispose()
		{
			lifeGuages = null;
		}



		/// <summary>
		/// Adds the emoticon.
		/// </summary>
		/// <param name="_view">emoticon view</param>
		public void AddEmoticon(EmoticonUIView _view)
		{
			// 実行中の処理をキャンセル
			StopCoroutine("ShowEmoticon");
			// The coroutine runs on this component rather than on the balloon, so the name-based
			// StopCoroutine, matching the string StartCoroutine below, is what cancels a run in
			// progress.
			emoticonBalloon.SetActive(false);

			// イメージを除去
			if(emoticonView != null)
			{
				Destroy(emoticonView.gameObject);
				emoticonView = null;
			}

			// データの登録を行う
			if(_view != null)
			{
				this.emoticonView = _view;

				emoticonBalloon.SetActive(true);

				// エモティコンのイメージを取得
				emoticonImage = emoticonView.GetComponent<UnityEngine.UI.Image>();
				emoticonImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

				// ふきだしのイメージを取得
				balloonImage = emoticonBalloon.GetComponent<UnityEngine.UI.Image>();
				balloonImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

				emoticonBalloon.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

				_view.ImageRectTransform.SetParent(emoticonBalloon.transform, false);
				// Offset (22, -4) is relative to the balloon, because SetParent was told not to
				// keep the world position.
				_view.ImageRectTransform.anchoredPosition = new Vector2(22.0f, -4.0f);
				_view.ImageRectTransform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

				StartCoroutine("ShowEmoticon");
			}
		}

		/// <summary>
		/// エモティコンを表示
		/// </summary>
		/// <returns></returns>
		private IEnumerator ShowEmoticon()
		{
			float starttime = Time.time;
			Color alpha = new Color(0.0f, 0.0f, 0.0f, 0.2f);
			Vector3 scale = new Vector3(0.2f, 0.2f, 0.2f);

			// 0.1sec
			while(Time.time - starttime < 0.1f)
			{
				// フェードイン
				emoticonImage.color += alpha;
				// Alpha and scale both step 0.2 per frame and reach their limits after five
				// frames; at 60 fps the 0.1 s loop runs about six.
				balloonImage.color += alpha;
				if(emoticonImage.color.a > 1.0f)
				{
					emoticonImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					balloonImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}

				// 拡大
				emoticonBalloon.transform.localScale += scale;
				if(emoticonBalloon.transform.localScale.x > 1.0f)
				{
					emoticonBalloon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
				yield return null;
			}
			starttime = Time.time;
			while(Time.time - starttime < 0.1f)
			{
				// Full opacity is forced again for slow frames, while scale drops 0.2 per frame to
				// the 0.8 clamp, so the balloon settles smaller than its 1.0 peak.
				emoticonImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				balloonImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

				// 縮小
				emoticonBalloon.transform.localScale -= scale;
				if(emoticonBalloon.transform.localScale.x < 0.8f)
				{
					emoticonBalloon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				}

				yield return null;
			}

			// 1.5sec 待機
			yield return new WaitForSeconds(1.5f);

			// 0.3sec
			starttime = Time.time;
			while(Time.time - starttime < 0.3f)
			{
				// フェードアウト
				emoticonImage.color -= alpha;
				// Fade-out subtracts 0.2 alpha per frame; only the emoticon's alpha is tested, and
				// both images are clamped to zero together.
				balloonImage.color -= alpha;
				if(emoticonImage.color.a < 0.0f)
				{
					emoticonImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					balloonImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				}
				yield return null;
			}

			emoticonBalloon.SetActive(false);
			if(emoticonView != null) {
				Destroy(emoticonView.gameObject);
				emoticonView = null;
			}

			yield break;
		}



		/// <summary>
		/// ライフゲージ減算
		/// </summary>
		/// <param name="_max"></param>
		/// <param name="_current"></param>
		public void UpdateLife(int _max, int _current)
		{
			// 残数減算
			float fillAmount = (float)_current / (float)_max;

			// Layers 0 and 2 get 0.0 as the second argument and layers 1 and 3 get 0.5; the fill
			// amount is current over max, so 30 of 120 gives 0.25.
			lifeGuages[0].SetScale(fillAmount, 0.0f);
			lifeGuages[2].SetScale(fillAmount, 0.0f);
			lifeGuages[1].SetScale(fillAmount, 0.5f);
			lifeGuages[3].SetScale(fillAmount, 0.5f);
		}

		/// <summary>
		/// ライフゲージ
		/// </summary>
		/// <param name="_max"></param>
		/// <param name="_current"></param>
		public void SetLife(int _max, int _current)
		{
			// 残数
			float fillAmount = (float)_current / (float)_max;

			// The threshold uses integer division: with max 12, 12 / 5 is 2, so current 2 switches
			// colors and current 3 does not. Layers 0 and 1 become transparent, layer 2 opaque and
			// layer 3 0.2 alpha, each keeping its RGB.
			if(_current <= (_max / 5))
			{
				UnityEngine.UI.Image guageImage;

				// ギミック表示 黄色
				guageImage = lifeGuages[0].gameObject.GetComponent<UnityEngine.UI.Image>();
				guageImage.color = new Color(guageImage.color.r, guageImage.color.g, guageImage.color.b, 0.0f);
				guageImage = lifeGuages[1].gameObject.GetComponent<UnityEngine.UI.Image>();
				guageImage.color = new Color(guageImage.color.r, guageImage.color.g, guageImage.color.b, 0.0f);

				// ギミック表示 赤
				guageImage = lifeGuages[2].gameObject.GetComponent<UnityEngine.UI.Image>();
				guageImage.color = new Color(guageImage.color.r, guageImage.color.g, guageImage.color.b, 1.0f);
				guageImage = lifeGuages[3].gameObject.GetComponent<UnityEngine.UI.Image>();
				guageImage.color = new Color(guageImage.color.r, guageImage.color.g, guageImage.color.b, 0.2f);
			}

			// ゲージの残数に応じて処理を分ける
			lifeGuages[0].SetScale(fillAmount, 0.0f);
			// Here every layer is scaled with 0.0 as the second argument, unlike UpdateLife, and
			// its fill amount is also set directly.
			lifeGuages[0].SetFillAmount( fillAmount );

			lifeGuages[1].SetScale(fillAmount, 0.0f);
			lifeGuages[1].SetFillAmount( fillAmount );

			lifeGuages[2].SetScale(fillAmount, 0.0f);
			lifeGuages[2].SetFillAmount( fillAmount );

			lifeGuages[3].SetScale(fillAmount, 0.0f);
			lifeGuages[3].SetFillAmount( fillAmount );
		}
	}
}
