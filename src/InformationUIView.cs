/*
 * Hosts an embedded web view centred on screen and shows a loading indicator while pages load.
 * Start sizes the frame and subscribes to the static WebView events. LoadRequest registers extra
 * URL schemes and starts loading. Each load start restarts a 30-second timeout coroutine, which a
 * finished load cancels. Messages from the page go to SchemeReceiver or, as a built query string,
 * to AteamidManager, and most paths then run the caller's hide action. Handlers are removed on
 * Close and on destroy.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using System;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Saga
{
	public class InformationUIView : MonoBehaviour, IDisposable
	{
		[SerializeField]
		WebView webView;
		/// <summary>
		/// Fraction of the screen width taken by the web view.
		/// </summary>
		float widthRatio = 0.6875f;
		float heightRatio = 0.8611111f;

		float webViewLoadingTime = 30.0f;//素の状態でStart()の間では終わらない
		UnityAction hideAction;

		System.Collections.IEnumerator checkOutRoutineWork;
		private bool isHideLoadingWithClose = true;

		void Start()
		{
			float screenWidth = Screen.width;
			float screenHeight = Screen.height;

			float requestWidth = screenWidth * widthRatio;
			// Height comes from the width at a 44:31 ratio; on a 1920-wide screen the width is
			// 1320 and the height 930, and the frame is centred by halving the leftover space on
			// each axis.
			float requestHeight = requestWidth * (31f / 44f);

			Rect _frame = new Rect((screenWidth - requestWidth) / 2f, (screenHeight - requestHeight) / 2f, requestWidth, requestHeight);

			if (this.webView != null)
			{
				this.webView.Frame = _frame;
				AddWebViewEvent();
			}

			// Pages stay hidden after loading until DidFinishLoadEvent calls Show.
			webView.AutoShowOnLoadFinish = false;
			isHideLoadingWithClose = true;
		}

		public bool Close()
		{
			RemoveWebViewEvent();
			webView.Hide();
			Destroy(gameObject);
			// The flag is cleared once a message has gone to AteamidManager, and Close then leaves
			// the loading indicator alone.
			if (isHideLoadingWithClose)
			{
				LoadingManager.Instance.HideLoading();
			}
			return true;
		}

		public void LoadRequest(string _url)
		{
			webView.AddNewURLSchemeName("sdgvalkyrie");
			webView.AddNewURLSchemeName("mailto");
			webView.AddNewURLSchemeName("tel");
			webView.LoadRequest(_url);
		}

		////////////////////////////////
		void AddWebViewEvent()
		{
			// The events are static, so handlers fire for any web view's events; they must be
			// removed in Close or OnDestroy, or they outlive this object.
			WebView.DidStartLoadEvent += DidStartLoadEvent;
			WebView.DidFinishLoadEvent += DidFinishLoadEvent;
			WebView.DidReceiveMessageEvent += DidReceiveMessageEvent;
		}

		void RemoveWebViewEvent()
		{
			WebView.DidStartLoadEvent -= DidStartLoadEvent;
			WebView.DidFinishLoadEvent -= DidFinishLoadEvent;
			WebView.DidReceiveMessageEvent -= DidReceiveMessageEvent;
		}

		void DidStartLoadEvent(WebView _webView)
		{
			LoadingManager.Instance.ShowLoading();

			/** Load開始時にタイムアウト判定開始 */
			if (checkOutRoutineWork != null)
			{
				// Stopping the old coroutine first keeps a single timer, so each new load restarts
				// the full 30 seconds.
				StopCoroutine(checkOutRoutineWork);
			}
			checkOutRoutineWork = CheckTimeout();
			StartCoroutine(checkOutRoutineWork);
		}

		IEnumerator CheckTimeout()
		{
			// 時間判定
			yield return new WaitForSeconds(webViewLoadingTime);

			// WebViewのロード強制停止/閉じる
			if (webView != null)
			{
				webView.StopLoading();
				webView.Destroy();
			}

			// Hide only runs the caller's hide action; the dialog's OK hides the loading indicator
			// shown at load start.
			Hide();
			MessageBox.Show(I18n.Instance.t ("error_timeout", "error"),
				String.Empty,
				(sender, result) =>
				{
					// OK Button Event
					LoadingManager.Instance.HideLoading();
				});
			yield return null;

		}

		void DidFinishLoadEvent(WebView _webView)
		{
			// タイムアウト判定を消す
			webView.Show();
			if (checkOutRoutineWork != null)
			{
				StopCoroutine(checkOutRoutineWork);
				checkOutRoutineWork = null;
			}
			LoadingManager.Instance.HideLoading();
		}

		void DidReceiveMessageEvent(WebView _webView, WebViewMessage message)
		{
			string hash = string.Empty;

			if (message != null)
			{
				// mailto and tel as a scheme are ignored, while mailto as a host is handed to
				// SchemeReceiver.
				if (message.SchemeName == "mailto" || message.SchemeName == "tel") {
					return;
				}
				if (message.Host == "mailto") {
					SchemeReceiver.Instance.OpenMailParams (message.Arguments);
					return;
				}
				if (message.Host == "scene") {
					if (SchemeReceiver.Instance.OpenSceneParams (message.Arguments)) {
						Hide ();
					}
					return;
				}
                if (message.Host == "browser")
                {
                    SchemeReceiver.Instance.OpenBrowserFromWebView(message.SchemeSpecificpart);
                    return;
                }
				// Builds "host/?key=value&key=value"; host "a" with arguments x=1 and y=2 gives
				// "a/?x=1&y=2", and the last key gets no trailing separator.
				hash = message.Host + "/?";
				if (message.Arguments != null && 0 < message.Arguments.Count) {
					var lastItem = message.Arguments.Last ();
					foreach (var key in message.Arguments.Keys) {
						hash += key + "=" + message.Arguments [key];
						if (key != lastItem.Key) {
							hash += "&";
						}
					}
				}
			}

			// If no hash was built, or AteamidManager returns false, TransferAteamidEndDialog is
			// shown with an empty callback; every path that reaches this point then runs the hide
			// action.
			bool isOppose = false;
			if (hash != string.Empty) {
				isOppose = AteamidManager.Instance.RunProcessByScheme (hash);
				this.isHideLoadingWithClose = false;
			}
			if (isOppose == false) {
				TransferAteamidEndDialog.Show (0, (object sender, MessageBoxConst.MsgBoxResult result) => {
				});	
			}

			Hide();
		}

		public void Hide()
		{
			if (hideAction != null)
			{
				hideAction();
			}
		}
		/// <summary>
		/// Sets the hide action.
		/// </summary>
		/// <param name="_action">Action.</param>
		public void SetHideAction(UnityAction _action)
		{
			hideAction = _action;
		}

		public void Dispose()
		{
			RemoveWebViewEvent();
			if (this.webView != null)
			{
				this.webView.StopLoading();
				this.webView.Destroy();
				this.webView.Hide();
			}
		}

		void OnDestroy()
		{
			Dispose();
		}
	}
}
