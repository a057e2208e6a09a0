/*
 * Lists guild battle rank rewards read from a separately loaded string set. SetContents hides the
 * row template and the whole content, then starts Initialize. Initialize waits for the set to
 * load, clones one row per rank and reveals the content. Hide stops that coroutine and unloads the
 * set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class GuildBattleRewardInformationPopup : Popup {
		private const string REWARDS = "guildBattleRewards";
		private GameObject rewardItem;
		private GameObject rankRewards;

		public static GuildBattleRewardInformationPopup Show(Transform _parent) {
			GuildBattleRewardInformationPopup popup = Popup.Create(800f, 600f, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GuildBattleRewardInformationPopup>();
			}, false) as GuildBattleRewardInformationPopup;
			popup.SetContents();
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		private void SetContents() {
			var obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Popup/GuildBattleRewardInformation"));
			obj.transform.SetParent(contents.transform, false);
			rankRewards = obj.transform.Find("ScrollView/Viewport/Content/Rank").gameObject;
			rewardItem = obj.transform.Find("ScrollView/Viewport/Content/Rank/RewardItem").gameObject;
			// The template row stays hidden; each clone is activated after its texts are filled.
			rewardItem.SetActive(false);
			obj.SetActive(false);
			// Started by name so that Hide can stop it with StopCoroutine("Initialize").
			StartCoroutine("Initialize", obj);
		}

		private IEnumerator Initialize(GameObject _content) {
			I18n.Instance.Load(REWARDS);
			while (!I18n.Instance.IsLoaded(REWARDS))
				yield return null;

			var rewardCount = I18n.Instance.Count(REWARDS);
			// Each rank uses two keys, ranking_N and reward_N, so the count is halved; e.g. 10
			// entries give 5 rows and 7 give 3.
			rewardCount = rewardCount / 2;
			for (int i = 0; i < rewardCount; i++) {
				var tmp = UnityEngine.Object.Instantiate(rewardItem);
				tmp.transform.SetParent(rankRewards.transform, false);

				var ranking = tmp.transform.Find("Reward/TextRanking").gameObject;
				if(ranking != null) {
					ranking.GetComponent<StyledText>().text = I18n.Instance.t(string.Format("ranking_{0}", i + 1), REWARDS);
				}
				var reward = tmp.transform.Find("Reward/TextReward").gameObject;
				if(reward != null) {
					reward.GetComponent<StyledText>().text = I18n.Instance.t(string.Format("reward_{0}", i + 1), REWARDS);
				}

				tmp.SetActive(true);
			}
			_content.SetActive(true);
		}

		public override void Hide() {
			StopCoroutine("Initialize");
			I18n.Instance.Unload(REWARDS);
			base.Hide();
		}
	}
}
