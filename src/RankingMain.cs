/*
 * Sets up the ranking scene. Awake reads an optional tab choice from the scene data, then a
 * coroutine waits until the base scene reports readyForStart. It then asks the ranking holder for
 * tab data, waits while the holder is waiting, initializes the ranking view on the chosen tab and
 * fades the screen in.
 */
namespace Saga
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;


	using Saga.InfiniteScrolls;
	using UnityEngine.EventSystems;

	public class RankingMain : SceneMainBase
	{
        [SerializeField] 
        private RankingUIView view;

		public override string GetTutorialName()
		{
			return "ranking";
		}

		protected override void Awake()
        {
            base.Awake();

            // Tab 0 is used when there is no scene data or no "tabType" key.
            int tabType = 0;
            Dictionary<string, object> sceneData = SceneManager.Instance.LoadSceneData(SceneManager.SceneId.RANKING) as Dictionary<string, object>;
            if (sceneData != null && sceneData.ContainsKey("tabType"))
            {
				// The value may arrive as the tab enum, which is cast directly; any other type is
				// converted through ToInt.
				if (sceneData["tabType"] is RankingUIView.TypeRankTabGroups)
				{
					tabType = (int)sceneData["tabType"];
				}
				else
				{
                	tabType = sceneData["tabType"].ToInt();
				}
            }

            StartCoroutine(Initialize(tabType));
        }

        private IEnumerator Initialize(int _tabType)
        {
            while (!readyForStart)
            {
                yield return null;
            }

            GameManager.Instance.rankingHolder.GetRankingTab();
            while (GameManager.Instance.rankingHolder.waiting)
            {
                yield return null;
            }

            yield return view.Initialize(_tabType);

            LoadingManager.Instance.FadeIn(0.2f);
        }

        public override void PressBackButton()
        {
			SoundPlayer.Instance.PlayButtonCancel();
            base.PressBackButton();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
	}
}
