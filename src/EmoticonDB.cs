/*
 * Singleton pool of emoticon views. Prefabs listed in emoticons are indexed by GameObject name at
 * Awake. GetEmoticonImage hands out a view through a callback one frame later, reusing one
 * returned through Recycle when available and otherwise instantiating the prefab. Both the lookup
 * and the pool are keyed by name, so "(Clone)" is stripped from new instances to file recycled
 * views under their prefab's key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

namespace Saga
{
    public class EmoticonDB : MonoBehaviour
    {
        /// <summary>
        /// Set by the most recent Awake and cleared in OnDestroy.
        /// </summary>
        public static EmoticonDB Instance;
        public List<EmoticonUIView> emoticons;
        /// <summary>
        /// Prefab lookup by GameObject name. Null entries are skipped, and only the first entry of
        /// a repeated name is kept.
        /// </summary>
        private Dictionary<string, EmoticonUIView> emoticonMap = new Dictionary<string, EmoticonUIView>();

        // 高速化するためにImage用オブジェクトをキャッシュしておく
        private Dictionary<string, List<EmoticonUIView>> emoticonCache = new Dictionary<string, List<EmoticonUIView>>();


        public static readonly int DefaultEmoticonImageSize = 64;


        //-------------------------------- 初期化まわり ----------------------------------------

        // Awake
        void Awake()
        {
            if (Instance != null)
            {
                // The earlier instance is destroyed immediately, so its OnDestroy clears Instance
                // before this object takes the slot. Doing the two steps in the other order would
                // leave Instance null.
                DestroyImmediate(Instance.gameObject);
            }
            Instance = this;

            // 初期化
            Initialize();
        }

        // 初期化
        private void Initialize()
        {
            for (int i = 0; i < emoticons.Count; i++)
            {
                EmoticonUIView emoticon = emoticons[i];
                if (emoticon && !emoticonMap.ContainsKey(emoticon.name))
                {
                    emoticonMap.Add(emoticon.name, emoticon);
                }
            }
        }

        // OnDestroy
        void OnDestroy()
        {
            Instance = null;
        }
        // -----------------------------------------------------------------------------------

        // エモーティコン用Image取得
        public void GetEmoticonImage(string _key, System.Action<EmoticonUIView> _callback)
        {
            StartCoroutine(IGetImage(_key, _callback));
        }
        IEnumerator IGetImage(string _key, System.Action<EmoticonUIView> _callback)
        {
            EmoticonUIView emoticon = null;
            // This wait means the callback runs at least one frame after the request, never
            // synchronously.
            yield return null;

            // キャッシュ済みがあればそれを返す
            List<EmoticonUIView> cache = null;
            if (emoticonCache.TryGetValue(_key, out cache))
            {
                // キャッシュリストに存在する
                if (cache.Count > 0)
                {
                    // Pooled views come back oldest first. A popped entry whose object was
                    // destroyed is discarded, and the request falls through to a fresh instance.
                    emoticon = cache[0];
                    cache.RemoveAt(0);
                    // 取得出来てたら終了
                    if (emoticon != null)
                    {
                        _callback(emoticon);
                        yield break;
                    }
                }
            }

            // A key that is not in emoticonMap never calls the callback.
            if (emoticonMap.TryGetValue(_key, out emoticon))
            {
                var newEmoticon = Instantiate(emoticon);
                yield return newEmoticon;
                // For example, "Smile(Clone)" becomes "Smile", matching the prefab's key for
                // Recycle.
                newEmoticon.name = newEmoticon.name.Replace("(Clone)", string.Empty);

                _callback(newEmoticon);
                yield break;
            }
        }

        // エモーティコン用Imageを再利用する
        public void Recycle(EmoticonUIView _view)
        {
            if (_view == null)
            {
                return;
            }

            List<EmoticonUIView> cache = null;
            // 該当エモーティコンのキャッシュリストをチェック
            if (emoticonCache.TryGetValue(_view.name, out cache))
            {
                // キャッシュリストに存在する
                cache.Add(_view);
            }
            else
            {
                // Recycle only adds the view to the pool; its parent and active state stay as the
                // caller left them.
                emoticonCache.Add(_view.name, new List<EmoticonUIView> { _view });
            }
        }
    }
}
