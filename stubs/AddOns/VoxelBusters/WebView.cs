// Stand-in for VoxelBusters Native Plugins' WebView (plugin not on this machine).
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public delegate void WebViewEventHandler(WebView _webView);
	public delegate void WebViewMessageHandler(WebView _webView, WebViewMessage _message);

	/// <summary>
	/// The device's web view is not on this machine: a request starts loading (DidStartLoadEvent)
	/// but no page ever finishes or sends a message, and nothing is shown.
	/// </summary>
	public class WebView : MonoBehaviour
	{
		public static event WebViewEventHandler DidStartLoadEvent;
#pragma warning disable 67
		public static event WebViewEventHandler DidFinishLoadEvent;
		public static event WebViewMessageHandler DidReceiveMessageEvent;
#pragma warning restore 67

		private readonly List<string> urlSchemeNames = new List<string>();
		private bool isLoading;
		private bool isShowing;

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
			if (DidStartLoadEvent != null)
			{
				DidStartLoadEvent(this);
			}
		}

		public void StopLoading()
		{
			isLoading = false;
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
			isLoading = false;
			isShowing = false;
		}
	}
}
