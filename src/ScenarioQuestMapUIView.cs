/*
 * Shows a scenario quest map and supplies its sprites. Before the base initialization runs, it
 * loads the localized "scenario_quest" sprite atlas into scenarioQuestResourceSprites and uses it
 * to fill the difficulty button. InitializeCoroutine polls the public waiting flag each frame
 * until the atlas is ready or has been skipped. Difficulty changes and chapter-list picks both go
 * through ChangeScenarioMapCoroutine. That coroutine fetches the QuestMaps from GameManager's
 * questMapHolder when they are not cached, polls the holder's waiting flag, and then re-enters
 * Initialize with the chosen chapter. The help button opens an information popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    /**
 * クエストマップ画面.
 */
    public class ScenarioQuestMapUIView : QuestMapUIView
    {
        /// <summary>
        /// 下部の余白フレーム表示.
        /// </summary>
        [SerializeField]
        private Image bottomFrame;

        /// <summary>
        /// 難易度.
        /// </summary>
        [SerializeField]
        private Button btnDifficulty;

        [SerializeField]
        private Image btnDifficultyImage;

        [SerializeField]
        private Text btnDifficultyText;

        [SerializeField]
        private Button btnChapterList;

        /// <summary>
        /// Every branch of InitializeCoroutine clears this flag at once except the asynchronous
        /// atlas load, where the load callback clears it. The loop there yields until it is false.
        /// </summary>
        public bool waiting = true;

        /// <summary>
        /// 画面の初期化.
        /// </summary>
        public override void Initialize(QuestMap _data, QuestMaps _questMaps, bool _fadeIn = false, int? _showQuestId = null)
        {
            // The actor image prefab is assigned before base.Initialize is called.
            ActorImagePrefab = Resources.Load<GameObject>("Quests/CharacterRawImage");
            
            base.Initialize(_data, _questMaps , _fadeIn , _showQuestId);
        }
        /// <summary>
        ///  初期化.
        /// </summary>
        protected override IEnumerator InitializeCoroutine()
        {
            waiting = false;

            //さっきまでいるので決めうち
            string resourceAtlasName = "scenario_quest";
            // The localized folder template with its {LCID} placeholder is resolved by
            // I18n.GetI18nPath, and the atlas name is appended.
            string resourceAtlasPath = I18n.GetI18nPath("Localized/{LCID}/UI/ScenarioQuest/") + resourceAtlasName;

            // Checks run in this order: a non-empty dictionary skips loading; a missing resource
            // skips loading and leaves the dictionary unchanged, possibly null; an already loaded
            // bundle builds the dictionary only if it is null; anything else starts an
            // asynchronous load.
            if ((scenarioQuestResourceSprites != null) && (scenarioQuestResourceSprites.Count > 0))
            {
                waiting = false;
            }
            //リソースが存在しなければ再度取得しない
            else if (!Singleton<ResourceManager>.Instance.IsExist(resourceAtlasPath))
            {
                waiting = false;
            }
            else if (Singleton<ResourceManager>.Instance.GetLoadingState(resourceAtlasPath) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED)
            {
                //アトラス辞書がなければ生成
                if (scenarioQuestResourceSprites == null)
                {
                    CreateAtlasDictionary(resourceAtlasPath, resourceAtlasName);
                }
                waiting = false;
            }
            else
            {
                waiting = true;
                // The loaded object passed to the callback is not used. The sprites are fetched
                // again from the resource manager by CreateAtlasDictionary.
                Singleton<ResourceManager>.Instance.GetAssetBundle(
                    resourceAtlasPath,
                    AssetType.SPRITESHEET,
                    false,
                    delegate (UnityEngine.Object _res)
                    {
                        CreateAtlasDictionary(resourceAtlasPath, resourceAtlasName);
                        waiting = false;
                    }
                );
            }

            while (waiting)
            {
                yield return null;
            }

            // D2 pads the difficulty to two digits. For example, 2 gives the text key
            // "scenario_difficulty_02" and the sprite "img_sq_result_s_02". The sprite indexer
            // throws if that name is absent from a non-null dictionary.
            string difficultyNum = string.Format("{0:D2}", questMaps.scenarioQuestDifficulty);
            btnDifficultyText.text = I18n.Instance.t("scenario_difficulty_" + difficultyNum, string.Empty);
            if (scenarioQuestResourceSprites != null)
            {
                btnDifficultyImage.sprite = scenarioQuestResourceSprites["img_sq_result_s_"+ difficultyNum];
            }


            // The base initialization runs only after the atlas step, so it can see the finished
            // dictionary.
            yield return base.InitializeCoroutine();
        }

        /// <summary>
        /// 辞書の作成.
        /// </summary>
        private void CreateAtlasDictionary(string _resourceAtlasPath, string _resourceAtlasName)
        {
            // A new dictionary replaces any existing one. Null entries are skipped, and
            // Dictionary.Add throws if two sprites share a name.
            scenarioQuestResourceSprites = new Dictionary<string, Sprite>();
            UnityEngine.Object[] objs = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(_resourceAtlasPath, _resourceAtlasName);
            for (int i = 0; i < objs.Length; i++)
            {
                Sprite sprite = (Sprite)objs[i];
                if (sprite == null)
                {
                    continue;
                }
                scenarioQuestResourceSprites.Add(sprite.name, sprite);
            }
        }
        /// <summary>
        /// シナリオクエスト難易度切り替え.
        /// </summary>
        private IEnumerator ChangeScenarioMapCoroutine(int _difficulty, int _chapterId, bool _isEnableChapter = false)
        {
            QuestMapHolder questMapHolder = GameManager.Instance.questMapHolder;
            int eventId = questMaps.scenarioQuestEventId;
            int moduleId = questMaps.scenarioQuestModuleId;

            // Cached maps for this event and difficulty are used when present. Otherwise the
            // loading overlay is shown and the holder is asked to fetch them, and the coroutine
            // yields until the holder's waiting flag clears.
            QuestMaps _questMaps = questMapHolder.GetScenarioQuestMaps(eventId, _difficulty);
            if (_questMaps == null)
            {
                LoadingManager.Instance.ShowLoading(1.0f);
                questMapHolder.GetScenarioQuestMapInfo(eventId, moduleId, _difficulty, _chapterId);
                while (questMapHolder.waiting)
                {
                    yield return null;
                }
                _questMaps = questMapHolder.GetScenarioQuestMaps(eventId, _difficulty);
                //通信失敗
                if (_questMaps == null || _questMaps.state != 1)
                {
                    LoadingManager.Instance.HideLoading();
                    yield break;
                }

                // The enabled-chapter data is prepared before chapters are looked up, so
                // GetEnabledChapterId below has values.
                if (!_questMaps.IsInitializedEnabledChapterId())
                {
                    yield return StartCoroutine(_questMaps.CheckEnabledChapter());
                }
            }

            
            if (_questMaps != null)
            {
                QuestMap chapterData = _questMaps.Get(_chapterId);
                // The difficulty may be cached without this chapter. In that case the same fetch
                // and enabled-chapter check are repeated once.
                if (chapterData == null)
                {
                    LoadingManager.Instance.ShowLoading(1.0f);
                    questMapHolder.GetScenarioQuestMapInfo(eventId, moduleId, _difficulty, _chapterId);
                    while (questMapHolder.waiting)
                    {
                        yield return null;
                    }

                    _questMaps = questMapHolder.GetScenarioQuestMaps(eventId, _difficulty);

                    if (!_questMaps.IsInitializedEnabledChapterId())
                    {
                        yield return StartCoroutine(_questMaps.CheckEnabledChapter());
                    }
                    chapterData = _questMaps.Get(_chapterId);
                }

                //指定したチャプターの情報がない
                if (chapterData == null && _isEnableChapter)
                {
                    _chapterId = _questMaps.GetEnabledChapterId();
                    chapterData = _questMaps.Get(_chapterId);
                }
                
                // questMaps is replaced even when no chapter is found, so later difficulty and
                // chapter calls use the new set.
                questMaps = _questMaps;
                if (chapterData != null)
                {
                    Initialize(chapterData, questMaps);
                }
                else
                {
                    MessageBox.Show(I18n.Instance.t("error_chapter_data", "error"));
                    LoadingManager.Instance.HideLoading();
                }
            }
            else
            {
                //エラー
                LoadingManager.Instance.HideLoading();
            }

        }
        /// <summary>
        /// 難易度変更.
        /// </summary>
        public void OnSetDifficulty()
        {
            ScenarioChangeDifficulty diff = ScenarioChangeDifficulty.Show(
                questMaps.scenarioQuestDifficulty,
                delegate (int _difficulty)
                {
                    // The cached maps for the chosen difficulty are dropped first, which makes the
                    // coroutine fetch them again from the server.
                    GameManager.Instance.questMapHolder.RemoveScenarioQuestMaps(questMaps.scenarioQuestEventId, _difficulty);
                    StartCoroutine(ChangeScenarioMapCoroutine(_difficulty, data.chapterId, true));
                }
        );
            diff.transform.SetParent(Main.transform, false);

            SoundPlayer.Instance.PlayButtonOK();

        }
        /// <summary>
        /// チャプターリスト.
        /// </summary>
        public void OnChapterList()
        {
            GameManager.Instance.questMapHolder.GetScenarioQuestChapters(questMaps.scenarioQuestEventId , questMaps.scenarioQuestDifficulty ,delegate(ScenarioQuestChapters _scenarioQuestChapters)
            {
                //キャンセルで戻るとnullになる
                if (this == null)
                {
                    return;
                }
                ScenarioChapterListPopup popup = ScenarioChapterListPopup.Show(1000, 600);
                popup.transform.SetParent(transform, false);
                // A chapter picked from the list reloads the map for that difficulty and chapter
                // without falling back to the enabled chapter.
                popup.SetContents(questMaps.scenarioQuestModuleId , questMaps.scenarioQuestDifficulty, _scenarioQuestChapters.lastChapterId, _scenarioQuestChapters, scenarioQuestResourceSprites,
                    delegate (int _difficulty, ScenarioQuestChapters.Chapter _chapter)
                    {
                        StartCoroutine(ChangeScenarioMapCoroutine(_difficulty, _chapter.chapterId, false));
                    });
            });
            SoundPlayer.Instance.PlayButtonOK();
        }

        /// <summary>
        /// ショップ選択.
        /// </summary>
        public void OnShop()
        {
            // Only the button sound is played.
            SoundPlayer.Instance.PlayButtonOK();
        }
        /// <summary>
        /// ヘルプ選択.
        /// </summary>
        public void OnHelp()
        {
            SoundPlayer.Instance.PlayButtonOK();

            InformationPopup popup = InformationPopup.Show(980, 660);
            // Show can return null, and in that case no help content is requested.
            if (popup == null)
            {
                return;
            }
            popup.LoadRequestHelp("scenario_quest");
        }
    }
}
