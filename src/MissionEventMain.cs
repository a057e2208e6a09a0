/*
 * Entry point of the mission event scene. Awake reads an optional event id from the scene data,
 * starts Initialize as a coroutine and sets the home BGM. Initialize waits for the screen to be
 * ready and for the "mission_event" localization table, then lets MissionEventUIView build the UI.
 * If the view ends up with no event, or one that is not open, it shows an error dialog whose OK
 * button leaves through PressBackButton. Otherwise it fades the screen in. The back handler runs
 * the base behaviour first and then plays the cancel sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Frog.AssetBundles;

namespace Saga
{
    /// <summary>
    /// ミッションイベントメイン
    /// </summary>
    public class MissionEventMain : SceneMainBase
    {
        [SerializeField]
        private MissionEventUIView uiView;

        // -----------------------------------------------
        // Actions
        // -----------------------------------------------

        protected override void Awake()
        {
            base.Awake();

            // 指定イベントを設定
            int eventId = 0;
            // If the scene data is missing or is not a Dictionary<string, object>, the cast yields
            // null and eventId stays 0.
            var sceneData = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.MISSION_EVENT) as Dictionary<string, object>;
            if(sceneData != null && sceneData.ContainsKey("event_id"))
            {
                eventId = Extensions.ToInt(sceneData["event_id"]);
            }

            // The BGM below is set right away, before this coroutine gets past its first wait.
            StartCoroutine(Initialize(eventId));

            SoundPlayer.Instance.SetBGM(SoundPlayer.BGM.HOME);
        }

        private IEnumerator Initialize(int _eventId)
        {
            // スクリーンの準備が終わるまで待つ
            while (!readyForStart)
                yield return null;

            // 多言語化ファイルをロード
            if (!I18n.Instance.IsLoaded("mission_event"))
                I18n.Instance.Load("mission_event");
            // Load is issued only when the table is not loaded yet. The loop then polls once per
            // frame, which also covers a load that finishes on a later frame.
            while (!I18n.Instance.IsLoaded("mission_event"))
                yield return null;

            // UIの作成
            yield return StartCoroutine(uiView.Initialize(_eventId));

            // イベント開催期間が過ぎていたら戻る
            if (uiView.missionEvent == null || !uiView.missionEvent.IsOpen)
            {
                // エラーダイアログ表示
                MessageBox.Show(I18n.Instance.t("error_connection", "error"), (_sender, _result) =>
                {
                    // Reached only when the player closes the dialog, so the scene stays on screen
                    // until then.
                    PressBackButton();
                }, MessageBoxConst.MsgBoxButton.OK, MessageBox.WindowSize.DEFAULT);
                // Ends before FadeIn, so the fade-in is never reached on the error path.
                yield break;
            }

            // Runs only after uiView.Initialize has finished, including its wait for the
            // background image.
            LoadingManager.Instance.FadeIn(0.2f, false);
        }

        /// <summary>
        /// 後始末
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// 戻るボタンが押された
        /// </summary>
        public override void PressBackButton()
        {
            // Base handling runs before the cancel sound is played.
            base.PressBackButton();
            SoundPlayer.Instance.PlayButtonCancel();
		}

        /// <summary>
        /// 遷移してきたシーン名見て、tutorial.csvから引くチュートリアルを洗濯するために使用します
        /// </summary>
        /// <returns>The tutorial name.</returns>
        public override string GetTutorialName()
        {
            //現状は、どのシーンから遷移してきても同じチュートリアルを流します。
            return "mission_event";
        }
    }
}
