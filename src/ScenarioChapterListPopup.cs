/*
 * Shows the scenario quest chapter list in a popup. Show only creates the popup root, 1000 by 600
 * unless sizes are given, and attaches this component. The caller must then call SetContents,
 * which loads the prefab bundle, parents a copy under contents and passes every argument to
 * ScenarioChapterListUIView.Initialize. When the view reports a chapter choice, the popup hides
 * itself and then forwards the difficulty and chapter to the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Saga
{
    /// <summary>
    /// シナリオクエストチャプター一覧.
    /// </summary>
    public class ScenarioChapterListPopup : Popup
    {
        //------------------------------
        // フィールド
        //------------------------------
        // プレハブへのパス
        private const string PREFAB_PATH = "Additional/ScenarioQuest/ScenarioChapterListPopup";
        /// <summary>
        /// Taken from the copied prefab; null until the bundle callback has run.
        /// </summary>
        private ScenarioChapterListUIView scenarioChapterListUIView;

        //------------------------------
        // メソッド
        //------------------------------
        /// <summary>
        /// ポップアップを表示(サイズ指定時)
        /// </summary>
        /// <param name="_width">横幅</param>
        /// <param name="_height">高さ</param>
        /// <returns>表示したポップアップ</returns>
        public static ScenarioChapterListPopup Show(float _width = 1000f, float _height = 600f)
        {
            // ポップアップのルートを作る
            ScenarioChapterListPopup _popup = Popup.Create(_width, _height, (GameObject _gameObject) =>
            {
                return _gameObject.AddComponent<ScenarioChapterListPopup>();
            }) as ScenarioChapterListPopup;

            // Contents are not filled here; SetContents must be called on the returned popup.
            return _popup;
        }

        /// <summary>
        /// ポップアップの内容を設定
        /// </summary>
        /// <param name="_moduleId">モジュールID</param>
        /// <param name="_difficulty">難易度</param>
        /// <param name="_lastChapterId">最後のチャプターID</param>
        /// <param name="_chapters">チャプター一覧</param>
        /// <param name="_scenarioAtlas">シナリオ用スプライト</param>
        /// <param name="_onClickElement">チャプター選択時のコールバック</param>
        public void SetContents(
            int _moduleId,
            int _difficulty,
            int _lastChapterId,
            ScenarioQuestChapters _chapters,
            Dictionary<string, Sprite> _scenarioAtlas,
            UnityAction<int, ScenarioQuestChapters.Chapter> _onClickElement)
        {
            // An unknown prefab path leaves the popup open but empty, and the selection callback
            // is never called.
            if (!ResourceManager.Instance.IsExist(PREFAB_PATH))
            {
                return;
            }

            ResourceManager.Instance.GetAssetBundle(PREFAB_PATH, AssetType.COMMON, false, (_ab) =>
            {
                // Unity's == treats a destroyed popup as null, so a popup closed during the load
                // is left alone.
                if (this == null)
                {
                    return;
                }
                if (contents == null)
                {
                    return;
                }

                // 複製して配置
                GameObject _go = Instantiate(_ab) as GameObject;

                if (_go != null)
                {
                    _go.transform.SetParent(contents.transform, false);
                    // The view component is looked up on the prefab root itself, not on a child.
                    scenarioChapterListUIView = _go.GetComponent<ScenarioChapterListUIView>();
                    scenarioChapterListUIView.Initialize(_moduleId, _difficulty, _lastChapterId, _chapters, _scenarioAtlas,
                    (int _paramDifficulty, ScenarioQuestChapters.Chapter _paramChapter) => {
                        // The view can report a choice after the popup is destroyed; this check
                        // then skips both hiding and the callback.
                        if (this == null)
                        {
                            return;
                        }
                        // Hide runs before the caller's callback, so anything the callback opens
                        // comes after this popup has begun closing.
                        Hide();
                        _onClickElement(_paramDifficulty, _paramChapter);
                    });
                }
            });
        }
    }
}
