/*
 * Shows the guild battle banner in one of two forms, or hides the whole object, based on the guild
 * battle info request made by CheckBanner. The coroutine shows the open banner when the battle is
 * open. It shows the other banner only to guild masters and sub masters, when the state is Ready
 * and no start wait remains, and hides the object otherwise. Waiting is true from Awake until the
 * coroutine finishes, and taps are ignored while it is.
 */
using UnityEngine;
using System.Collections;

namespace Saga
{
	//----------------------------------------------------------------------------------
	public class UIGuildBattleBanner : MonoBehaviour
	//----------------------------------------------------------------------------------
	{
		[SerializeField]
		private UnityEngine.UI.Button bannerStateOpen;
		[SerializeField]
		private UnityEngine.UI.Button bannerStateNone;

		public bool Waiting{ get; private set;}

		//---------------------------------------------
		private void Awake()
		//---------------------------------------------
		{
			Waiting = true;
		}

		/// <summary>
		/// バナー情報チェック
		/// </summary>
		public void CheckBanner()
		{
			StartCoroutine(CheckBannerProcess());
		}

		private IEnumerator CheckBannerProcess()
		{
			//何も表示しない
			var request = new PKGuildBattleInfo(false);
			request.Send();
			yield return request;
			// Either of these two state codes hides the banner.
			if ( request.recivePacket.StateCode == 26|| request.recivePacket.StateCode == 8035)
			{
				this.gameObject.SetActive(false);
			}
			switch( (GuildBattleConst.BattleState)request.BattleState )
			{
				case GuildBattleConst.BattleState.Open:
					bannerStateOpen.gameObject.SetActive(true);
					break;
				case GuildBattleConst.BattleState.Ready:
					{
						// Only masters and sub masters can see the Ready banner, and only once
						// StartWaitingTime has reached 0 or below.
						var role = GameManager.GetGuild().playerRole;
						if( role == GuildConst.ROLE.MASTER || role == GuildConst.ROLE.SUB_MASTER)
						{
							//まだ開始してない
							if( request.StartWaitingTime <= 0)
							{
								bannerStateNone.gameObject.SetActive(true);
							}
							else
							{
								this.gameObject.SetActive(false);
							}
						}
						else
						{
							//今日はお休み
							this.gameObject.SetActive(false);	
						}
					}
					break;
				default:
					//今日はお休み
					this.gameObject.SetActive(false);
					break;
			}

			// フラグ
			Waiting = false;
		}
		public void OnPressBanner()
		{
			if (Waiting)
			{
				return;
			}

			// 遷移して太陽ゲージいく
			SoundPlayer.Instance.PlayButtonOK();
			SceneManager.Instance.LoadScene(SceneManager.SceneId.GUILD_BATTLE, null);
		}
	}
}
