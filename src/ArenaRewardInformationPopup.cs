/*
 * Shows an 800x600 popup listing three kinds of arena rewards whose text comes from I18n tables.
 * SetContents instantiates the ArenaRewardInformation prefab, caches its three section containers
 * and a row template, hides the prefab and starts the Initialize coroutine. Initialize loads the
 * tables, waits for them, clones one row per pair of entries into each section and then reveals
 * the prefab. Hide stops that coroutine and unloads the tables before closing.
 */
using System.Collections;
using UnityEngine;

namespace Saga
{
	public class ArenaRewardInformationPopup : Popup
	{
		GameObject rewardItem;
		GameObject regularRewards;
		GameObject highestRewards;
		GameObject rankRewards;

		/// <summary>
		/// Names of the I18n tables loaded in Initialize and unloaded in Hide.
		/// </summary>
		const string REGULAR_REWARDS = "arenaRegularRewards";
		const string HIGHEST_REWARDS = "arenaHighestRewards";
		const string RANK_REWARDS = "arenaRankRewards";

		public static ArenaRewardInformationPopup Show(Transform _parent)
		{
			ArenaRewardInformationPopup popup = Popup.Create(800, 600, (GameObject _gameObject) => { return _gameObject.AddComponent<ArenaRewardInformationPopup>(); }) as ArenaRewardInformationPopup;
			popup.SetContents();
			popup.transform.SetParent(_parent, false);

			return popup;
		}

		void SetContents()
		{
			var generatedObject = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("UI/Popup/ArenaRewardInformation"));
			generatedObject.transform.SetParent(contents.transform, false);
			regularRewards = generatedObject.transform.Find("ScrollView/Viewport/Content/Regular").gameObject;
			highestRewards = generatedObject.transform.Find("ScrollView/Viewport/Content/Highest").gameObject;
			rankRewards = generatedObject.transform.Find("ScrollView/Viewport/Content/Rank").gameObject;
			// The row template sits inside the Regular section; it is kept inactive and only its
			// clones are shown.
			rewardItem = generatedObject.transform.Find("ScrollView/Viewport/Content/Regular/RewardItem").gameObject;
			rewardItem.SetActive(false);

			// The prefab stays hidden until every section has been filled.
			generatedObject.SetActive(false);
			// Started by name so that Hide can stop it with StopCoroutine("Initialize").
			StartCoroutine("Initialize", generatedObject);
		}

		IEnumerator Initialize(GameObject _content)
		{
			I18n.Instance.Load(REGULAR_REWARDS);
			I18n.Instance.Load(HIGHEST_REWARDS);
			I18n.Instance.Load(RANK_REWARDS);
			// Polls once per frame until all three tables report loaded.
			while (!I18n.Instance.IsLoaded(REGULAR_REWARDS) || !I18n.Instance.IsLoaded(HIGHEST_REWARDS) || !I18n.Instance.IsLoaded(RANK_REWARDS)) {
				yield return null;
			}

			int length = I18n.Instance.Count(REGULAR_REWARDS);
			// Each row uses two keys, ranking_N and reward_N, so a table with 7 entries gives 7 /
			// 2 = 3 rows, numbered 1 to 3.
			for (int i = 0; i < length / 2; i += 1) {
				var generatedObject = (GameObject)GameObject.Instantiate(rewardItem);
				generatedObject.transform.SetParent(regularRewards.transform, false);
				var rankingText = generatedObject.transform.Find("Reward/TextRanking").gameObject;
				if (rankingText != null) {
					rankingText.GetComponent<StyledText>().text = I18n.Instance.t(string.Format("ranking_{0}", i + 1), REGULAR_REWARDS);
				}
				var rewardText = generatedObject.transform.Find("Reward/TextReward").gameObject;
				if (rewardText != null) {
					rewardText.GetComponent<StyledText>().text = I18n.Instance.t(string.Format("reward_{0}", i + 1), REGULAR_REWARDS);
				}
				// Clones copy the template's inactive state, so each one is activated once its
				// text is set.
				generatedObject.SetActive(true);
			}

			// Same row building for the highest-rank table.
			length = I18n.Instance.Count(HIGHEST_REWARDS);
			for (int i = 0; i < length / 2; i += 1) {
				var generatedObject = (GameObject)GameObject.Instantiate(rewardItem);
				generatedObject.transform.SetParent(highestRewards.transform, false);
				var rankingText = generatedObject.transform.Find("Reward/TextRanking").gameObject;
				if (rankingText != null) {
					rankingText.GetComponent<StyledText>().text = I18n.Instance.t(string.Format("ranking_{0}", i + 1), HIGHEST_REWARDS);
				}
				var rewardText = generatedObject.transform.Find("Reward/TextReward").gameObject;
				if (rewardText != null) {
					rewardText.GetComponent<StyledText>().text = I18n.Instance.t(string.Format("reward_{0}", i + 1), HIGHEST_REWARDS);
				}
				generatedObject.SetActive(true);
			}

			// And again for the rank table.
			length = I18n.Instance.Count(RANK_REWARDS);
			for (int i = 0; i < length / 2; i += 1) {
				var generatedObject = (GameObject)GameObject.Instantiate(rewardItem);
				generatedObject.transform.SetParent(rankRewards.transform, false);
				var rankingText = generatedObject.transform.Find("Reward/TextRanking").gameObject;
				if (rankingText != null) {
					rankingText.GetComponent<StyledText>().text = I18n.Instance.t(string.Format("ranking_{0}", i + 1), RANK_REWARDS);
				}
				var rewardText = generatedObject.transform.Find("Reward/TextReward").gameObject;
				if (rewardText != null) {
					rewardText.GetComponent<StyledText>().text = I18n.Instance.t(string.Format("reward_{0}", i + 1), RANK_REWARDS);
				}
				generatedObject.SetActive(true);
			}

			_content.SetActive(true);
		}

		public override void Hide()
		{
			// Stopping first keeps a still-running Initialize from reading tables that are about
			// to be unloaded.
			StopCoroutine("Initialize");
			I18n.Instance.Unload(REGULAR_REWARDS);
			I18n.Instance.Unload(HIGHEST_REWARDS);
			I18n.Instance.Unload(RANK_REWARDS);

			base.Hide();
		}
	}
}
