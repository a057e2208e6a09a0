/*
 * One row of the guild member list, reused by the scroll. UpdateItem pulls the member at an index
 * from the generator, and Initialize fills the texts, the role badge and a new avatar icon. The
 * buttons shown depend on the generator's state, the viewer's guild role and whether the row is
 * the viewer's own.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// メンバー一覧の1行。スクロールで使い回され、UpdateItem で別のメンバーに入れ替わる。
	/// 出すボタンは一覧の state で変わる (INFORMATION:役職・応援、MANAGE:承認・却下)。
	/// </summary>
	public class GuildMemberUIView : UIBehaviour, InfiniteScrolls.Item
	{
		[SerializeField] GuildMembersListGenerator generator;
		[SerializeField] Transform trnIcon;
		[SerializeField] Text textName;
		[SerializeField] Text textLevel;
		[SerializeField] Text textLastPlayTime;
		[SerializeField] Text textTotalPower;
		[SerializeField] Text textAccExp;
		[SerializeField] GuildRole role;
		[SerializeField] GameObject goButtonRole;
		[SerializeField] GameObject goButtonCheer;
		[SerializeField] GameObject goButtonApproval;
		[SerializeField] GameObject goButtonDenial;

		public GuildMember data { get; private set; }
		private GameObject avatarIcon;

		public void UpdateItem(int _count)
		{
			// 範囲外なら前の表示のまま
			var member = generator.GetMember(_count);
			if (member != null)
			{
				Initialize(member);
			}
		}

		public void Initialize(GuildMember _member)
		{
			data = _member;
			textName.text = data.name;
			textLevel.text = string.Format(I18n.Instance.t("lv_with_param", string.Empty), data.level);
			textLastPlayTime.text = data.lastPlayTime;
			textTotalPower.text = data.totalPower.ToString("#,0");
			textAccExp.text = data.accExp3Days.ToString("#,0");
			role.Initialize(data.role);

			// The old avatar is destroyed before a new one is made, so a reused row never holds
			// two icons.
			if (avatarIcon != null)
			{
				Destroy(avatarIcon);
			}
			avatarIcon = AvatarHelper.CreateIcon(data.iconId, data.iconFrameId, data.playerId).gameObject;
			avatarIcon.transform.SetParent(trnIcon, false);

			// In any state other than MANAGE or INFORMATION both flags are false and all four
			// buttons stay hidden.
			bool isManage = generator.state == GuildMain.State.MANAGE;
			bool isMember = generator.state == GuildMain.State.INFORMATION;
			bool isSelf = data.playerId == GameManager.GetPlayer().playerId;
			var playerRole = GameManager.GetGuild().playerRole;
			// 役職を変えられるのはマスターとサブマスターだけ
			goButtonRole.SetActive(isMember && !isSelf && (playerRole == GuildConst.ROLE.MASTER || playerRole == GuildConst.ROLE.SUB_MASTER));
			goButtonCheer.SetActive(isMember && !isSelf);
			goButtonApproval.SetActive(isManage);
			goButtonDenial.SetActive(isManage);
		}

		public void OnButtonRole()
		{
			// The role button hands the generator the member data, while the cheer button hands it
			// the row itself.
			generator.CallOnButtonRole(data);
		}

		public void OnButtonCheer()
		{
			generator.CallOnButtonCheer(this);
		}
	}
}
