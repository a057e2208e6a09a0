/*
 * Shows one member's current role and builds a button for each role in the player's guild
 * roleList, labelled with how many members hold it. Picking a role opens a confirmation popup. On
 * OK a coroutine sends the change and waits on the guild requester's waiting flag. It then runs
 * the hide action and asks the owning GuildRolePopup to refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// メンバー1人の役職を変える。役職の一覧はプレイヤーのギルドの roleList から作る。
	/// </summary>
	public class GuildRoleUIView : MonoBehaviour
	{
		[SerializeField] private Text textName;
		[SerializeField] private GuildRole currentRole;
		[SerializeField] private Transform roleContent;
		[SerializeField] private Button roleTemplate;

		private GuildMember member;
		private GuildRolePopup popup;
		private Transform uiRoot;
		private UnityAction hideAction;

		public void SetHideAction(UnityAction _hideAction)
		{
			hideAction = _hideAction;
		}

		public void Initialize(GuildMember _member, GuildRolePopup _popup, Transform _uiRoot)
		{
			member = _member;
			popup = _popup;
			uiRoot = _uiRoot;
			textName.text = member.name;
			currentRole.Initialize(member.role);

			roleTemplate.gameObject.SetActive(false);
			foreach (var roleData in GameManager.GetGuild().playerGuild.roleList)
			{
				var role = roleData.role;
				var item = Instantiate(roleTemplate.gameObject).GetComponent<Button>();
				item.transform.SetParent(roleContent, false);
				item.gameObject.SetActive(true);
				item.GetComponentInChildren<GuildRole>().Initialize(role);
				// A capped role shows "num/max", such as "2/3"; a max of 0 or less means no cap
				// and shows only num.
				item.GetComponentInChildren<Text>().text = roleData.max > 0 ? roleData.num + "/" + roleData.max : roleData.num.ToString();
				// 今の役職と、上限に達した役職は選べない
				item.interactable = role != member.role && (roleData.max <= 0 || roleData.num < roleData.max);
				// role is declared inside the loop, so each listener captures its own value.
				item.onClick.AddListener(() => OnSelectRole(role));
			}
		}

		private void OnSelectRole(GuildConst.ROLE _role)
		{
			SoundPlayer.Instance.PlayButtonOK();
			var confirm = GuildConfirmChangeRolePopup.Show();
			confirm.SetContents(member.name, _role);
			confirm.SetOnOKAction(() => {
				StartCoroutine(ChangeRoleCoroutine(_role));
			});
			confirm.transform.SetParent(uiRoot, false);
		}

		private IEnumerator ChangeRoleCoroutine(GuildConst.ROLE _role)
		{
			var guild = GameManager.GetGuild();
			LoadingManager.Instance.ShowLoading(1);
			// マスターを渡すと自分の役職も変わるので、ギルドごと読み直す
			if (_role == GuildConst.ROLE.MASTER)
			{
				guild.ChangeMaster(member.playerId);
				while (guild.waiting) yield return null;
				LoadingManager.Instance.HideLoading();
				Hide();
				popup.InitializeGuild();
				yield break;
			}
			// For any other role, the guild data is fetched again after GiveRole so the role
			// counts are current, and only the member view is refreshed.
			guild.GiveRole(member.playerId, _role);
			while (guild.waiting) yield return null;
			guild.UpdateData();
			while (guild.waiting) yield return null;
			LoadingManager.Instance.HideLoading();
			Hide();
			popup.RefreshMember();
		}

		private void Hide()
		{
			// If no hide action was set, the view stays open after a change.
			if (hideAction != null)
			{
				hideAction();
			}
		}
	}
}
