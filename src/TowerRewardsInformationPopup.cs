/*
 * Popup that lists tower rewards by area. Show creates the 800x600 popup, builds its content and
 * parents it. SetContents instantiates the layout and hides both the row template and the layout.
 * A coroutine then waits for the text table to load, clones one row per area and reveals the
 * layout. Hide unloads the table.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Saga
{
	public class TowerRewardsInformationPopup : Popup
	{
		private const string TOWER_REWARDS = "towerRewards";

		private GameObject rewardItem;
		private GameObject regularRewards;

		private const int areaCount = 12;

		public static TowerRewardsInformationPopup Show (Transform _parent, int _towerId)
		{
			TowerRewardsInformationPopup p = Popup.Create (800, 600, delegate(GameObject _gameObject) {
				return _gameObject.AddComponent<TowerRewardsInformationPopup> ();
			}) as TowerRewardsInformationPopup;

			p.SetContents (_towerId);
			p.transform.SetParent (_parent, false);

			return p;
		}

		private void SetContents (int _towerId)
		{
			GameObject root = GameObject.Instantiate (Resources.Load<GameObject> ("UI/Popup/TowerRewardInformation")) as GameObject;
			root.transform.SetParent (contents.transform, false);

			regularRewards = root.transform.Find ("ScrollView/Viewport/Content/Regular").gameObject;
			rewardItem = root.transform.Find ("ScrollView/Viewport/Content/Regular/RewardItem").gameObject;
			// The template stays inactive and is only cloned; each clone is activated after its
			// two texts are filled.
			rewardItem.SetActive (false);
			root.SetActive (false);
			StartCoroutine (Initialize (root, _towerId));
		}

		private IEnumerator Initialize (GameObject _content, int _towerId)
		{
			I18n.Instance.Load (TOWER_REWARDS);
			while (!I18n.Instance.IsLoaded (TOWER_REWARDS)) {
				yield return null;
			}

			// Counts down, so rows run from area 12 at the top to area 1; for tower 3 and area 12
			// the reward key is reward_3_12.
			for (int i = areaCount; i > 0; i--) {
				GameObject g = GameObject.Instantiate (rewardItem) as GameObject;
				g.transform.SetParent (regularRewards.transform, false);
							
				GameObject txtArea = g.transform.Find ("Reward/TextArea").gameObject;
				if (txtArea != null)
					txtArea.GetComponent<StyledText> ().text = I18n.Instance.t (string.Format ("area_{0}", i), TOWER_REWARDS);
							
				GameObject txtReward = g.transform.Find ("Reward/TextReward").gameObject;
				if (txtReward != null)
					txtReward.GetComponent<StyledText> ().text = I18n.Instance.t (string.Format ("reward_{0}_{1}", _towerId, i), TOWER_REWARDS);

				g.SetActive (true);
			}

			_content.SetActive (true);
		}

		public override void Hide ()
		{
			I18n.Instance.Unload (TOWER_REWARDS);
			base.Hide ();
		}
	}
}
