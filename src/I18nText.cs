/*
 * A StyledText that fills itself from a key in an I18n text file. Each SetText call stores the
 * key, file and optional replacement values, then starts a coroutine. The coroutine waits for the
 * resource manager to finish updating and for the file to load, then writes the translated,
 * substituted text.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Saga
{
    public class I18nText : StyledText
    {
        public string key = string.Empty;
        public string file = string.Empty;
        public bool invisibleWW = false;

        public bool EndCoroutine { get; private set; }
        Dictionary<string, string> replaceDictionary = new Dictionary<string, string>();

        protected override void Awake()
        {
            base.Awake();
            this.text = string.Empty;
            SetText(key, file);
        }

        /// <summary>
        /// Shows another key from the text file already set on this component.
        /// </summary>
        public void SetText(string _key)
        {
            SetText(_key, file);
        }

        /// <summary>
        /// キーによって翻訳文が取得できた時点で再設定、取得できていない場合は翻訳ファイルのロードを行う
        /// </summary>
        public void SetText(string _key, string _file, Dictionary<string, string> _replaceDictionary = null)
        {
            key = _key;
            file = _file;
            if (_replaceDictionary != null)
            {
                replaceDictionary = _replaceDictionary;
            }

            EndCoroutine = false;
            StartCoroutine("SetTextCoroutine");
        }

        public IEnumerator SetTextCoroutine()
        {
            // With invisibleWW set, every non-Japanese locale shows empty text, and EndCoroutine
            // stays false.
            if (invisibleWW && I18n.Instance.isJapanese == false)
            {
                this.text = string.Empty;
                yield break;
            }

            while (ResourceManager.ready == false || Singleton<ResourceManager>.Instance.GetUpdateState().state != Frog.AssetBundles.AssetBundleManager.UpdateState.UPDATED) {
                yield return null;
            }

            I18n.Instance.Load(file);
            while (I18n.Instance.IsLoaded(file) == false) {
                yield return null;
            }

            var result = I18n.Instance.t(key, file);
            foreach (var k in replaceDictionary.Keys)
            {
                // Each key is wrapped in braces and used as a regex pattern, so key n with value 3
                // turns "x{n}" into "x3". Regex metacharacters in a key change what the pattern
                // matches.
                result = Regex.Replace(result, "{" + k + "}", replaceDictionary[k]);
            }
            this.text = result;
            EndCoroutine = true;
        }
    }
}
