/*
 * Routes URLs that start with the custom scheme prefix to in-game actions: scene loads, the mail
 * handler, the DiaShop popup, an external browser, and info or help popups. A pending URL stored
 * in PlayerPrefs is popped and dispatched once by InitialCheckScheme, while TriggerOpenURL and
 * OpenURL take a URL directly. OpenURL picks a handler by full prefix and strips the scheme for
 * handlers that expect a host-relative string; URLs matching no prefix are ignored.
 * Dictionary-based entry points build a mailto link, load a scene by parameters or open a browser.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Saga
{
	public class SchemeReceiver : SingletonBehaviour<SchemeReceiver>
	{
		public const string HOST_CHANGE_SCENE = "scene";
		/// <summary>
		/// Each SCHEME_ constant is the scheme prefix followed by its HOST_ value and a slash, and
		/// OpenURL compares incoming URLs against these.
		/// </summary>
		public const string SCHEME_CHANGE_SCENE = "sdgvalkyrie://scene/";

		// MailTo
		public const string HOST_MAIL_TO = "mailto";
		public const string SCHEME_MAIL_TO = "sdgvalkyrie://mailto/";

		// DiaShop
		public const string HOST_DIASHOP_TO = "diashop";
		public const string SCHEME_DIASHOP_TO = "sdgvalkyrie://diashop/";
		public const string HOST_TEL = "tel";

		public const string HOST_OPEN_BROWSER = "browser";
		public const string SCHEME_OPEN_BROWSER = "sdgvalkyrie://browser/";
		public const string HOST_OPEN_INFO = "info";
		public const string SCHEME_OPEN_INFO = "sdgvalkyrie://info/";

		public const string HOST_OPEN_HELP = "help";
		public const string SCHEME_OPEN_HELP = "sdgvalkyrie://help/";

		#region SINGLETON PATTERN
		private static SchemeReceiver instance = null;
		public static SchemeReceiver Instance
		{
			get
			{
				if (instance == null)
				{
					var gameObject = new GameObject();
					gameObject.name = "SchemeReceiver";
					instance = gameObject.AddComponent<SchemeReceiver>();
					GameObject.DontDestroyOnLoad(gameObject);
				}
				
				return instance;	
			}
		}
		#endregion SINGLETON PATTERN
		//=====================================================================================
		public void Initialize() {}

		//=====================================================================================
		public void InitialCheckScheme()
		{
			// PopUrlScheme deletes the stored key as it reads it, so a stored URL is dispatched by
			// at most one call.
			string url = PopUrlScheme();
			if (url != null)
			{
				OpenURL(url);
			}
		}

		//=====================================================================================
		protected virtual void TriggerOpenURL(string _url)
		{
			// Discards any stored URL first, so a later InitialCheckScheme does not dispatch a
			// second, stale one.
			PopUrlScheme();
			OpenURL(_url);
		}

		//=====================================================================================
		public string RemoveScheme(string _url)
		{
			return _url.Replace("sdgvalkyrie://", string.Empty);
		}

		//=====================================================================================
		private string PopUrlScheme()
		{
			string url = PlayerPrefs.GetString("sdgvalkyrie");

			if (url != null)
			{
				PlayerPrefs.DeleteKey("sdgvalkyrie");
			}

			return url;
		}

		//=====================================================================================
		public void OpenURL(string _url)
		{
			// IndexOf(...) == 0 means the URL starts with that prefix; the branches are tried in
			// order and the first match wins.
			if (_url.IndexOf(SCHEME_CHANGE_SCENE) == 0)
			{
				SceneManager.Instance.LoadSceneByScheme(RemoveScheme(_url));
			}
			else if (_url.IndexOf(SCHEME_MAIL_TO) == 0)
			{
				OpenMail(RemoveScheme(_url));
			}
			else if (_url.IndexOf(SCHEME_DIASHOP_TO) == 0)
			{
				ShowDiaShopPopup(RemoveScheme(_url));
			}
			else if (_url.IndexOf(SCHEME_OPEN_BROWSER) == 0)
			{
				OpenBrowser(RemoveScheme(_url));
			}
			else if (_url.IndexOf(SCHEME_OPEN_INFO) == 0)
			{
				// Info and help receive the full URL because their handlers strip their own
				// complete prefix.
				OpenInfo(_url);
			}
			else if (_url.IndexOf(SCHEME_OPEN_HELP) == 0)
			{
				OpenHelp(_url);
			}
		}

		//=====================================================================================
		private void OpenMail(string _url)
		{
		}

		//=====================================================================================
		public bool OpenSceneParams(Dictionary<string, string> _params)
		{
			return SceneManager.Instance.LoadSceneByParams(_params);
		}

		//=====================================================================================
		public void OpenMailParams(Dictionary<string, string> _params)
		{
			string par = GenerateMailToScheme(_params);
			Application.OpenURL(par);
		}

		//=====================================================================================
		private string GenerateMailToScheme(Dictionary<string, string> _params)
		{
			string to = string.Empty;
			string subject = string.Empty;
			string body = string.Empty;

			// Without a "to" key the result stays the bare "mailto:" with no recipient, subject or
			// body.
			string url = "mailto:";

			if (_params.TryGetValue("to", out to))
			{
				_params.TryGetValue("subject", out subject);
				_params.TryGetValue("body", out body);

				// Values arrive percent-encoded; they are decoded here so placeholders match in
				// plain text, and subject and body are encoded again when the link is built.
				to = Uri.UnescapeDataString(to);
				subject = Uri.UnescapeDataString(subject ?? string.Empty);
				body = Uri.UnescapeDataString(body ?? string.Empty);

				// AndroidからはPlatform Nameの取得方法が分からないので、暫定でandroidで固定。
				var itemInfo = DeviceInfo.GetDeviceInfo();
				var account = Account.LoadFromVolatileStorage();
				// A player id of 0 and a missing player both yield an empty string, so their
				// placeholders simply vanish from the body.
				var playerId = (account.playerId != 0) ? account.playerId.ToString() : string.Empty;
				var playerName = (GameManager.GetPlayer() != null) ? GameManager.GetPlayer().name : string.Empty;
                var gameTimeZone = account.timeZone;

				// Substitution runs only on a non-empty body; for example "ID:{PLAYER_ID}" with
				// player id 42 becomes "ID:42". DEVICE_TIME uses local device time, GAME_TIME uses
				// TimeUtil.UtcNow.
				if (!string.IsNullOrEmpty(body))
				{
					//以下のパラメータが決められているので、データから値を取得して置き換える
					body = body
                        .Replace("{PLATFORM_NAME}", "android")
						.Replace("{PLAYER_ID}", playerId)
						.Replace("{PLAYER_NAME}", playerName)
						.Replace("{DEVICE_NAME}", itemInfo.GetKeyValue("deviceModel", string.Empty))
						.Replace("{OS_VERSION}", itemInfo.GetKeyValue("operatingSystem", string.Empty))
						.Replace("{APP_VERSION}", string.Format("{0}:{1}", "3.0.7", 200))
						.Replace("{DEVICE_TIME}", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"))
						.Replace("{GAME_TIME}", TimeUtil.UtcNow.ToString("yyyy/MM/dd HH:mm:ss"))
						.Replace("{DEVICE_TIME_ZONE}", itemInfo.GetKeyValue("timeZone", string.Empty))
						.Replace("{GAME_TIME_ZONE}", gameTimeZone);
				}

                if (!string.IsNullOrEmpty(to)) {
                    to = to.Replace("{PLATFORM_NAME}", "android");
                }

				// Only subject and body are escaped; the recipient is inserted as decoded.
				url = string.Format("mailto:{0}?subject={1}&body={2}", to, Uri.EscapeDataString(subject ?? string.Empty), Uri.EscapeDataString(body ?? string.Empty));
			}

			return url;
		}

		//=====================================================================================
		public bool ShowDiaShopPopup(string _scheme)
		{
			// Splitting on '/', '?' and '&' turns "diashop/?tab_id=2" into ["diashop", "",
			// "tab_id=2"], so key=value pairs start at index 2.
			string[] splitScheme = _scheme.Split('/', '?', '&');
			if (splitScheme[0] != HOST_DIASHOP_TO)
			{
				return false;
			}

			Dictionary<string, string> datas = new Dictionary<string, string>();
			if (splitScheme.Length > 2)
			{
				for (int i = 2; i < splitScheme.Length; i++)
				{
					string[] splitData = splitScheme[i].Split('=');
					// Pieces without exactly one '=' are skipped; a repeated key makes
					// Dictionary.Add throw ArgumentException.
					if (splitData.Length == 2)
					{
						datas.Add(splitData[0], splitData[1]);
					}
				}
			}

			ShowDiaShopPopupByParams(datas);

			return true;
		}

		//=====================================================================================
		private void ShowDiaShopPopupByParams(Dictionary<string, string> _params)
		{
			int stoneTabId = 0;
			if (_params.ContainsKey("tab_id"))
			{
				stoneTabId = _params["tab_id"].ToInt();
			}

			// Prefers the popup root and falls back to UIRoot; if neither exists the shop is not
			// shown. Without tab_id the shop opens on tab 0.
			GameObject uiRoot = GameObject.Find("UIRoot/UIPopupRoot");
			if (uiRoot == null)
			{
				uiRoot = GameObject.Find("UIRoot");
			}

			if (uiRoot != null)
			{
				PaymentManager.Instance.ShowUI(uiRoot.transform, stoneTabId);
			}
		}

		//=====================================================================================
		public void OpenBrowser(Dictionary<string, string> _params)
		{
			string url = string.Empty;

			// With no url key, an empty string is passed to Application.OpenURL.
			if (_params.ContainsKey("url"))
			{
				url = _params.GetKeyValue("url", string.Empty);
				url = WWW.UnEscapeURL(url);
			}

			Application.OpenURL(url);
		}

		//=====================================================================================
		public void OpenBrowser(string _url)
		{
			if (string.IsNullOrEmpty(_url))
			{
				return;
			}

			// Expects the scheme-stripped form from OpenURL; "browser/?url=a%20b" becomes "a b"
			// after unescaping.
			string url = _url.Replace("browser/?url=", string.Empty);
			if (!string.IsNullOrEmpty(url))
			{
				url = WWW.UnEscapeURL(url);
			}

			Application.OpenURL(url);
		}

		//=====================================================================================
		public void OpenBrowserFromWebView(string _url)
		{
			if (string.IsNullOrEmpty(_url))
			{
				return;
			}

			// Strips the "//browser/?url=" marker, two slashes included, and unescapes whatever
			// remains.
			string url = _url.Replace("//browser/?url=", string.Empty);
			if (!string.IsNullOrEmpty(url))
			{
				url = WWW.UnEscapeURL(url);
			}

			Application.OpenURL(url);
		}

		//=====================================================================================
		public void OpenInfo(string _url)
		{
			if (string.IsNullOrEmpty(_url))
			{
				return;
			}

			string url = _url.Replace(SCHEME_OPEN_INFO, string.Empty).Replace("?", string.Empty);
			if (!string.IsNullOrEmpty(url))
			{
				url = WWW.UnEscapeURL(url);
			}

			// The popup is shown at 980 by 660; if Show returns null, nothing is loaded.
			InformationPopup popup = InformationPopup.Show(980.0f, 660.0f);
			if (popup == null)
			{
				return;
			}

			popup.LoadRequestInfo(url);
		}

		//=====================================================================================
		public void OpenHelp(string _url)
		{
			if (string.IsNullOrEmpty(_url))
			{
				return;
			}

			string url = _url.Replace(SCHEME_OPEN_HELP, string.Empty).Replace("?key=", string.Empty);
			if (!string.IsNullOrEmpty(url))
			{
				url = WWW.UnEscapeURL(url);
			}

			InformationPopup popup = InformationPopup.Show(980.0f, 660.0f);
			if (popup == null)
			{
				return;
			}

			popup.LoadRequestHelp(url);
		}
	}
}
