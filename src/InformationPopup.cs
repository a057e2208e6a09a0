/*
 * Shows web pages in an embedded view: notices, terms, support, help, and the transfer and home
 * pages. Show refuses to open when offline, then creates the popup and its view. Each LoadRequest
 * method joins a base URL, taken from Authentication or AteamidManager, with query parameters and
 * hands it to the view. A help key is mapped to a page id through a tab-separated master asset
 * that is loaded once and then cached. Hide goes through the view, which can keep the popup open.
 * While enabled, any logged exception or network error notification closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
    public class InformationPopup : Popup
    {
        /// <summary>
        /// Null until SetContents runs; the LoadRequest methods do nothing while it is null.
        /// </summary>
        protected InformationUIView view;

        /// <summary>
        /// Each master line holds a key and an id separated by one tab.
        /// </summary>
        private const char SEPARATOR = '\t';
        /// <summary>
        /// Help key to id cache; it stays null until the first keyed help request loads the asset.
        /// </summary>
        private Dictionary<string, int> helpUrlIds;
        /// <summary>
        /// Cleared after it runs, so each callback set runs at most once.
        /// </summary>
        private Action closeCallback;

        /// <summary>
        /// コンテンツのスクロー ビューにプレハブを置き換えます.
        /// </summary>
        public static InformationPopup Show(float _width = 980f, float _height = 660f)
        {
            // Returns null when offline, so callers must check the result before using the popup.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                MessageBox.Show(I18n.Instance.t("error_connection_retry", "error"));
                return null;
            }
            InformationPopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => _gameObject.AddComponent<InformationPopup>(), "UI/PopupWebRoot") as InformationPopup;
            popup.SetContents();
            return (popup);
        }

        /// <summary>
        /// お知らせの内容設定.
        /// </summary>
        public void SetContents()
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("UI/Popup/InformationPopup"));
            view = go.GetComponent<InformationUIView>();
            view.SetHideAction(new UnityAction(Hide));
            go.transform.SetParent(contents.transform, false);
        }
        /// <summary>
        /// お知らせ情報をリクエストする.
        /// </summary>
        public void LoadRequestInfo(string _query = null)
        {
            string url = string.Format("{0}?timezone={1}&locale={2}&ver={3}&os={4}&adv={5}",
                                Authentication.Instance.wwwUrls["information_url"],
                                DeviceInfo.GetTimeZone(),
                                I18n.Instance.localeCode,
                                200,
                                2,
                                SuiroPlugin.getIDFA()
                            );
            // The query is appended as-is after '&', so it must already be in encoded key=value
            // form; for example "a=1" makes the URL end "...&adv=<id>&a=1".
            if (_query != null){
                url = string.Format("{0}&{1}", url, _query);
            }
            if (view != null) {
                view.LoadRequest(url);
            }
        }

        /// <summary>
        /// 規約のURLをリクエスト.
        /// </summary>
        public void LoadRequestTerms()
        {
            string url = string.Format("{0}?timezone={1}&locale={2}",
                                            Authentication.Instance.wwwUrls["terms_url"],
                                            DeviceInfo.GetTimeZone(),
                                            I18n.Instance.localeCode
                                        );
            if (view != null) {
                view.LoadRequest(url);
            }
        }

        /// <summary>
        /// サポートURLをリクエスト.
        /// </summary>
        public void LoadRequestSupport()
        {
            string url = string.Format("{0}?timezone={1}&locale={2}",
                                            Authentication.Instance.wwwUrls["support_url"],
                                            DeviceInfo.GetTimeZone(),
                                            I18n.Instance.localeCode
                                        );
            if (view != null) {
                view.LoadRequest(url);
            }
        }

        /// <summary>
        /// ヘルプのURLをリクエスト.
        /// </summary>
        public void LoadRequestHelp(string _key = null)
        {
            // Checked first so that without a view not even the master asset is loaded.
            if (view == null) {
                return;
            }
            string url = string.Format("{0}?timezone={1}&locale={2}",
                                            Authentication.Instance.wwwUrls["help_top_url"],
                                            DeviceInfo.GetTimeZone(),
                                            I18n.Instance.localeCode
                                        );
            // A null key keeps the help top page URL.
            if (_key != null)
            {
                // The first keyed call loads the asset, fills the cache and calls this method
                // again with the same key, so the page loads only after the asset arrives. A
                // duplicate key in the asset makes Dictionary.Add throw ArgumentException, and a
                // line without a tab throws IndexOutOfRangeException.
                if (helpUrlIds == null)
                {
                    Singleton<ResourceManager>.Instance.GetAssetBundle("Localized/global/Masters/url", AssetType.COMMON, true, (UnityEngine.Object _ab) => {
                        helpUrlIds = new Dictionary<string, int>();
                        TextAsset text_asset = _ab as TextAsset;
                        StringReader reader = new StringReader(text_asset.text);
                        while (reader.Peek() > -1)
                        {
                            string line = reader.ReadLine();
                            string[] values = line.Split(SEPARATOR);
                            helpUrlIds.Add(values[0].ToString(), values[1].ToInt());
                        }
                        LoadRequestHelp(_key);
                        reader.Dispose();
                    }, false);
                    return;
                } 
                else if (helpUrlIds.ContainsKey(_key))
                {
                    url = string.Format("{0}?timezone={1}&locale={2}&id={3}",
                        Authentication.Instance.wwwUrls["help_detail_url"],
                        DeviceInfo.GetTimeZone(),
                        I18n.Instance.localeCode,
                        helpUrlIds[_key]
                    );
                }
            }
            view.LoadRequest(url);
        }

        /// <summary>
        /// 引き継ぎコード画面のURLをリクエスト.
        /// </summary>
        public void LoadRequestTransfer()
        {
            // Placeholders are out of argument order: the literal string fills {2}, the redirect
            // scheme placed before the percent-encoded "://" path, and the state fills {3}. Scope
            // is sent empty.
            string url = string.Format("{0}?client_id={1}&response_type=code&state={3}&scope=&redirect_uri={2}%3a%2f%2fateamid%2f",
                                            Singleton<AteamidManager>.Instance.ateamidUrl,
                                            Singleton<AteamidManager>.Instance.clientId,
                                            "sdgvalkyrie",
                                            Singleton<AteamidManager>.Instance.state
                                        );
            if (view != null) {
                view.LoadRequest(url);
            }
        }

        /// <summary>
        /// トップ画面のURLをリクエスト.
        /// </summary>
        public void LoadRequestHomeAteamid()
        {
            string url = string.Format("{0}?client_id={1}",
                                            Singleton<AteamidManager>.Instance.ateamidHomeUrl,
                                            Singleton<AteamidManager>.Instance.clientId
                                        );
            if (view != null) {
                view.LoadRequest(url);
            }
        }

        /// <summary>
        /// ヘルプ URL が存在するかどうか.
        /// </summary>
        /// <returns>The request help URL's.</returns>
        public static IEnumerator IsExistRequestHelpUrls(string _key, Action<bool> _callback)
        {
            // Coroutine that loads its own copy of the table every time and does not fill the
            // helpUrlIds cache. The callback flips waiting, and the loop below yields one frame at
            // a time until it does.
            bool waiting = true;
            Dictionary<string, int> helpUrls = null;
            Singleton<ResourceManager>.Instance.GetAssetBundle("Localized/global/Masters/url", AssetType.COMMON, true, (UnityEngine.Object _ab) => {
                helpUrls = new Dictionary<string, int>();
                TextAsset text_asset = _ab as TextAsset;
                StringReader reader = new StringReader(text_asset.text);
                while (reader.Peek() > -1)
                {
                    string line = reader.ReadLine();
                    string[] values = line.Split(SEPARATOR);
                    helpUrls.Add(values[0].ToString(), values[1].ToInt());
                }
                reader.Dispose();
                waiting = false;
            }, false);
            // If the asset callback never runs, this coroutine never finishes and _callback is
            // never called.
            while (waiting) {
                yield return null;
            }
            if (_callback != null)
            {
               // A null _key makes ContainsKey throw ArgumentNullException.
               _callback(helpUrls.ContainsKey(_key));
            }
        }

        /// <summary>
        /// 閉じたときのコールバックを設定する.
        /// </summary>
        public void SetCloseCallback(Action _callback)
        {
            closeCallback = _callback;
        }

        /// <summary>
        /// When view.Close returns false the popup stays open and closeCallback is kept, so the
        /// callback still runs on a later Hide that gets past this check.
        /// </summary>
        public override void Hide()
        {
            if (view != null) {
                if (!view.Close()) { // アニメーション再生するのでウインドウを閉じない
                    return;
                }
            }
            if (closeCallback != null)
            {
                closeCallback();
                // Cleared so that a second Hide does not run the callback again.
                closeCallback = null;
            }
            base.Hide();
        }

        public void ErrorCallBack()
        {
            Hide();
        }
        /// <summary>
        /// Only exceptions close the popup; other log types are ignored. The log hook is
        /// application-wide, so an exception from any code closes this popup while it is enabled.
        /// </summary>
        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            if (type != LogType.Exception) {
                return;
            }
            ErrorCallBack();
        }

        /// <summary>
        /// These subscriptions are paired with OnDisable so the handlers are removed when the popup
        /// is disabled or destroyed. Overrides should call the base methods to keep this pairing.
        /// </summary>
        protected virtual void OnEnable()
        {
            Application.logMessageReceived += HandleLog;
            Network.Instance.errorNotification += ErrorCallBack;
        }
        
        protected virtual void OnDisable()
        {
            Application.logMessageReceived -= HandleLog;
            Network.Instance.errorNotification -= ErrorCallBack;
        }
    }
}
