/*
 * Plays a pop-up emoticon inside a speech balloon on this component's own object. AddEmoticon
 * takes the given EmoticonUIView, destroys any previous one, reparents its image under the
 * balloon, makes both images transparent, sets the scale to zero and starts the ShowEmoticon
 * coroutine. The coroutine grows and fades in to a 1.2 peak, settles at 1.0, holds 1.5 seconds,
 * fades out, then hides the balloon and destroys the emoticon.
 */
using UnityEngine;
using System.Collections;

namespace Saga
{
	/// <summary>
	/// 吹き出し
	/// </summary>
	public class EmoticonBalloonUIView : MonoBehaviour
	{
		/// <summary>
		/// Owned by this balloon: destroyed when a new one replaces it and when ShowEmoticon ends.
		/// </summary>
		private EmoticonUIView emoticon;			// 絵文字

		private UnityEngine.UI.Image emoticonImage;	// 表示イメージ
		private UnityEngine.UI.Image balloonImage;	// 吹き出しイメージ

		/// <summary>
		/// Adds the emoticon.
		/// </summary>
		/// <param name="_view">emoticon view</param>
		public void AddEmoticon(EmoticonUIView _view)
		{
			// 実行中の処理をキャンセル
			StopCoroutine("ShowEmoticon");
			// StopCoroutine by name only stops runs started by name, which is why ShowEmoticon is
			// started with a string; hiding the object also halts its coroutines.
			gameObject.SetActive(false);

			// イメージを除去
			if(emoticon != null)
			{
				Destroy(emoticon.gameObject);
				emoticon = null;
			}

			// データの登録を行う
			if(_view != null)
			{
				this.emoticon = _view;

				// Must be active again here, because StartCoroutine cannot start a coroutine on an
				// inactive object.
				this.gameObject.SetActive(true);

				// エモティコンのイメージを取得
				emoticonImage = emoticon.GetComponent<UnityEngine.UI.Image>();
				emoticonImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

				// ふきだしのイメージを取得
				balloonImage = this.gameObject.GetComponent<UnityEngine.UI.Image>();
				balloonImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

				// Starting from zero lets the coroutine's +0.2 per-frame steps grow the balloon
				// from nothing.
				this.gameObject.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

				// Passing false keeps the image's local layout, so the (0, 10) offset below is
				// relative to the balloon.
				_view.ImageRectTransform.SetParent(this.gameObject.transform, false);
				_view.ImageRectTransform.anchoredPosition = new Vector2(0, 10.0f);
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
				// Steps are per frame, not per second: alpha reaches 1 after five frames, and at
				// 60 fps the 0.1 s loop runs about six.
				balloonImage.color += alpha;
				if(emoticonImage.color.a > 1.0f)
				{
					emoticonImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
					balloonImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}

				// 拡大
				this.gameObject.transform.localScale += scale;
				if(this.gameObject.transform.localScale.x > 1.2f)
				{
					this.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
				}
				yield return null;
			}
			starttime = Time.time;
			while(Time.time - starttime < 0.1f)
			{
				// Full opacity is forced again in case the first loop got fewer than five frames,
				// while scale drops 0.2 per frame from the 1.2 clamp to 1.0.
				emoticonImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				balloonImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

				// 縮小
				this.gameObject.transform.localScale -= scale;
				if(this.gameObject.transform.localScale.x < 1.0f)
				{
					this.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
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
				balloonImage.color -= alpha;
				if(emoticonImage.color.a < 0.0f)
				{
					emoticonImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
					balloonImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
				}
				yield return null;
			}

			this.gameObject.SetActive(false);
			if(emoticon != null) {
				Destroy(emoticon.gameObject);
				emoticon = null;
			}

			yield break;
		}
	}
}
