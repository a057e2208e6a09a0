/*
 * Lists the pending join requests for the player's guild and acts on them. Initialize hooks the
 * list generator's approve and deny events to this view. It then either fetches the requests from
 * the server under a loading overlay or rebuilds the list it already has. Approving or denying
 * runs a coroutine that waits on the guild requester's waiting flag. Each coroutine ends by
 * calling Initialize with reload, so the list is fetched again after every action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// 加入申請の管理 (マスター・サブマスター用)。申請者を承認・却下する。
	/// </summary>
	public class GuildManageUIView : MonoBehaviour
	{
		[SerializeField] private GuildMembersListGenerator memberListGenerator;
		[SerializeField] private Text textEnrollNum;
		[SerializeField] private GameObject goNoEnroll;

		/// <summary>
		/// Used for the member cap check in OnApproval and for the reload after a denial;
		/// ApproveCoroutine replaces it with the refreshed guild data.
		/// </summary>
		private GuildData data;
		private bool initialized;

		/// <summary>
		/// _reload なら申請者の一覧をサーバから取り直し、そうでなければ今の一覧で作り直す。
		/// </summary>
		public void Initialize(GuildData _data, bool _reload)
		{
			this.data = _data;
			// 承認・却下のハンドラは最初の1回だけ登録する
			if (!this.initialized)
			{
				this.memberListGenerator.state = GuildMain.State.MANAGE;
				this.memberListGenerator.onClickApproval += this.OnApproval;
				this.memberListGenerator.onClickDenial += this.OnDenial;
				this.initialized = true;
			}
			if (_reload)
			{
				LoadingManager.Instance.ShowLoading(1);
				GameManager.GetGuild().GetEnrollList(_members =>
				{
					this.ShowList(_members);
					LoadingManager.Instance.HideLoading();
				});
			}
			else
			{
				this.memberListGenerator.Generate();
			}
		}

		private void ShowList(List<GuildMember> _members)
		{
			this.textEnrollNum.text = _members.Count.ToString();
			// The empty marker shows only at a count of zero; for example, three requests show "3"
			// and hide it.
			this.goNoEnroll.SetActive(_members.Count == 0);
			this.memberListGenerator.Initialize(_members);
			this.memberListGenerator.Generate();
		}

		private void OnApproval(GuildMemberUIView _view)
		{
			SoundPlayer.Instance.PlayButtonOK();
			// メンバーが上限なら承認できない
			if (this.data.cntMembers >= this.data.maxMembers)
			{
				var popup = RecommendPopup.Show(600f, 350f);
				popup.SetContents(RecommendPopup.Type.GUILD_CANNOT_APPROVE_WITH_MAX);
				popup.SetTransformParent(this.transform);
				return;
			}
			this.StartCoroutine(this.ApproveCoroutine(_view.data.playerId));
		}

		private System.Collections.IEnumerator ApproveCoroutine(int _playerId)
		{
			var guild = GameManager.GetGuild();
			LoadingManager.Instance.ShowLoading(1);
			guild.ApproveEnroll(_playerId);
			while (guild.waiting) yield return null;
			// メンバー数が変わるのでギルド情報も取り直す
			guild.UpdateData();
			while (guild.waiting) yield return null;
			LoadingManager.Instance.HideLoading();
			// Passes guild.playerGuild, fetched by UpdateData, rather than the old data, so the
			// next approval checks the new member count.
			this.Initialize(guild.playerGuild, true);
		}

		private void OnDenial(GuildMemberUIView _view)
		{
			SoundPlayer.Instance.PlayButtonOK();
			this.StartCoroutine(this.DenialCoroutine(_view.data.playerId));
		}

		private System.Collections.IEnumerator DenialCoroutine(int _playerId)
		{
			var guild = GameManager.GetGuild();
			LoadingManager.Instance.ShowLoading(1);
			guild.CancelEnrollWithPlayerId(_playerId);
			while (guild.waiting) yield return null;
			LoadingManager.Instance.HideLoading();
			this.Initialize(this.data, true);
		}
	}
}
