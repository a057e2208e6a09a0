/*
 * Shows the chapter's star count, a gauge whose width follows the stars earned against the reward
 * goals, and one treasure box per goal. Initialize reads the QuestMap, sizes the gauge, and sets
 * each box as opened, claimable (effect on) or locked, wiring its click to OnTreasureBox. A click
 * on a claimable box checks gem limits and then asks QuestMapMain for the reward. ShowResultPopup
 * handles the reply through treasureId, which the click stored.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Saga
{
	public class StarTreasureUIView : MonoBehaviour
	{
		[SerializeField]
		private QuestMapMain main;

		[SerializeField]
		private UnityEngine.UI.Text textStarNum;

		[SerializeField]
		private RectTransform trnTreasureGauge;

		[SerializeField]
		private QuestMapTreasureUIView[] treasures;
		
		private QuestMap data;
		private int treasureId;

		private Vector2 trnTreasureGaugeSize = Vector2.zero; 

		/// <summary>
		/// gaugeWidthList gives the width just as goal i is about to be reached, and
		/// gaugeMaxWidthList the width once goal i is met; the third max entry is the gauge's
		/// layout width.
		/// </summary>
		private List<float> gaugeWidthList = new List<float>(){140, 340, 540};
		private List<float> gaugeMaxWidthList = new List<float>(){170, 370};


		public void Initialize(QuestMap _data)
		{
			data = _data;
			textStarNum.text = data.starTotal + "/" + data.starLimit;

			// The count check appends the layout width only on the first call.
			if (gaugeMaxWidthList.Count == 2)
			{
				gaugeMaxWidthList.Add(this.trnTreasureGauge.sizeDelta.x);
			}
			
			
			// With goals 5, 10 and 15 and 7 stars, goal 5 is passed and start becomes 5; at goal
			// 10 the width is (7-5)/(10-5) × (340-170) + 170 = 238. With exactly 5 stars it is
			// 170.
			int start = 0;
			int total = data.starTotal;
			float movementRange = 0;
			List<int> necessaryStars = data.GetNecessaryStarsToOpenTreasures();
			for (int i = 0; i < gaugeWidthList.Count; i++)
			{
				// Steps without a star goal are skipped; if every goal is passed the gauge is
				// filled after the loop.
				if (necessaryStars.Count - 1 < i)
				{
					continue;
				}

				int goal = necessaryStars[i];
						
				if (total == goal)
				{
					movementRange = gaugeMaxWidthList[i];
					break;
				}
				else if (total < goal)
				{
					if (i == 0)
					{
						movementRange = ((float)(total - start) / (goal - start)) * gaugeWidthList[i];
					}
					else
					{
						movementRange = ((float)(total - start) / (goal - start)) * (gaugeWidthList[i] - gaugeMaxWidthList[i - 1]) + gaugeMaxWidthList[i - 1];
					}
					break;
				}

				start = goal;
			
			}

			// Past the last goal the gauge takes the layout width, so with 20 stars and goals up
			// to 15 it is full.
			if (necessaryStars.Count > 0 && total > necessaryStars[necessaryStars.Count - 1])
			{
				movementRange = gaugeMaxWidthList[gaugeMaxWidthList.Count - 1];
			}

			this.trnTreasureGauge.sizeDelta = new Vector2(movementRange, this.trnTreasureGauge.sizeDelta.y);

			int necessaryStepCount = data.GetNecessaryStarsToOpenTreasures().Count;

			// 宝箱設定
			for (int i = 0; i < treasures.Length; i++)
			{
				// Boxes beyond the number of goals are hidden.
				if (i + 1 > necessaryStepCount)
				{
					treasures[i].gameObject.SetActive(false);
					continue;
				}

				treasures[i].gameObject.SetActive(true);

				// Copying i gives each callback its own index, because one loop variable is shared
				// across all iterations.
				var id = i;
				treasures[i].SetCallBack(()=>
					{
						OnTreasureBox(id);
					});

				if (data.IsOpendStarReward(i))
				{
					treasures[i].ToOpend(true);
				}
				else
				{
					treasures[i].ToOpend(false);

					// An unopened box glows once the star total reaches its reward's star count.
					if (data.starTotal >= data.GetStarReward(id).starNum)
					{
						treasures[i].SetTresureBoxEffect(true);
					}
					else
					{
						treasures[i].SetTresureBoxEffect(false);
					}
				}
			}
		}


		void OnTreasureBox(int _id)
		{
			treasureId = _id;

			// Clicks on boxes that are not yet reachable do nothing.
			if (data.starTotal >= data.GetStarReward(_id).starNum)
			{
				SoundPlayer.Instance.PlayButtonOK();
                List<QuestMap.StarReward> reward = data.GetStarRewards();

                bool isLimit = false;
                // A type 2 reward whose amount would pass the gem limit shows a limit popup and
                // blocks the request; the remaining rewards are still checked.
                foreach (var item in reward[_id].rewards)
                {
                    switch (item.type)
                    {
                        case 2:
                        {
                            if(LimitChecker.WillGemLimit(item.amount))
                            {
                                RecommendPopup popup = RecommendPopup.Show(600f, 350f);
                                popup.SetContents(RecommendPopup.Type.LIMIT_GEM, null);
                                popup.SetTransformParent(main.transform);
                                isLimit = true;
                            }
                        }
                        break;
                    }
                }

                if(!isLimit)
                {
				    // The reply goes to ShowResultPopup, which uses the treasureId stored above.
				    main.RequestGetStarReward(data.chapterId, data.GetStarReward(treasureId).starNum, data.questMaps.characterId, ShowResultPopup);
                }
			}
		}
		
		void ShowResultPopup(int _state)
		{
			RecommendPopup popup = null;
			switch(_state)
			{
				case (int)MainController.ERROR_TYPE.NONE:
					// On success the box is shown opened and recorded in data before the opening
					// effect plays.
					treasures[treasureId].ToOpend(true);
					data.AddOpendStarReward(treasureId);
					List<QuestMap.StarReward> reward = data.GetStarRewards();

					TresureBoxOpenEffect.Show(reward[treasureId].rewards, treasureId, true, false);

					break;

				case (int)MainController.ERROR_TYPE.ITEM_OVER:
					popup = RecommendPopup.Show(600f, 350f);
					popup.SetContents(RecommendPopup.Type.LIMIT_ITEM, null);
					popup.SetTransformParent(main.transform);
					break;

				case (int)MainController.ERROR_TYPE.GEM_OVER:
					popup = RecommendPopup.Show(600f, 350f);
					popup.SetContents(RecommendPopup.Type.LIMIT_GEM, null);
					popup.SetTransformParent(main.transform);
					break;

				case (int)MainController.ERROR_TYPE.STAMINA_OVER:
					popup = RecommendPopup.Show(600f, 350f);
					popup.SetContents(RecommendPopup.Type.LIMIT_STAMINA, null);
					popup.SetTransformParent(main.transform);
					break;

				default:
					MessageBox.Show(I18n.Instance.t("fail_item_receive", string.Empty), (string)null);
					break;
			}

			// Loading is hidden after every reply, whether it succeeded or failed.
			LoadingManager.Instance.HideLoading();

		}

    }

}
