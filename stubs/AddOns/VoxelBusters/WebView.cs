// Stand-in for VoxelBusters Native Plugins' WebView (plugin not on this machine).
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public delegate void WebViewEventHandler(WebView _webView);
	public delegate void WebViewMessageHandler(WebView _webView, WebViewMessage _message);

	/// <summary>
	/// The device's web view is not on this machine: a request fetches its page over the engine's
	/// HTTP (WWW, through the host map) and, as the plugin calls back on later frames, raises
	/// DidStartLoadEvent on the next frame and DidFinishLoadEvent once the page has come (a page
	/// that fails finishes nothing). No page is drawn and none sends a message.
	/// </summary>
	public class WebView : MonoBehaviour
	{
		public static event WebViewEventHandler DidStartLoadEvent;
		public static event WebViewEventHandler DidFinishLoadEvent;
#pragma warning disable 67
		public static event WebViewMessageHandler DidReceiveMessageEvent;
#pragma warning restore 67

		private readonly List<string> urlSchemeNames = new List<string>();
		private bool isLoading;
		private bool isShowing;
		private WWW request;
		private bool startRaised;

		public Rect Frame { get; set; }
		public bool AutoShowOnLoadFinish { get; set; }

		public void AddNewURLSchemeName(string _newURLScheme)
		{
			if (!urlSchemeNames.Contains(_newURLScheme))
			{
				urlSchemeNames.Add(_newURLScheme);
			}
		}

		public void LoadRequest(string _URL)
		{
			isLoading = true;
			startRaised = false;
			request = new WWW(_URL);
		}

		private void Update()
		{
			if (request == null)
			{
				return;
			}
			if (!startRaised)
			{
				startRaised = true;
				if (DidStartLoadEvent != null)
				{
					DidStartLoadEvent(this);
				}
				return;
			}
			if (!request.isDone)
			{
				return;
			}
			WWW page = request;
			StopLoading();
			if (!string.IsNullOrEmpty(page.error))
			{
				Debug.Log("[WebView] " + page.url + ": " + page.error);
				return;
			}
			Debug.Log("[WebView] loaded " + page.url + " (" + page.bytes.Length + " bytes)");
			if (AutoShowOnLoadFinish)
			{
				Show();
			}
			if (DidFinishLoadEvent != null)
			{
				DidFinishLoadEvent(this);
			}
		}

		public void StopLoading()
		{
			isLoading = false;
			request = null;
		}

		public void Show()
		{
			isShowing = true;
		}

		public void Hide()
		{
			isShowing = false;
		}

		public void Destroy()
		{
			StopLoading();
			isShowing = false;
		}
	}
}
