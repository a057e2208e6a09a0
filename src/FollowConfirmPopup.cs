/*
 * Asks the user to confirm following another player, then sends the follow request and shows the
 * result. SetContents fills the prompt and starts a one-second timer; until it ends, Hide does
 * nothing. On OK, RequestFollow starts the request and the SendFollow coroutine, which waits for
 * the request and opens a success popup as a child of this one. Closing that child also closes
 * this popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class FollowConfirmPopup : Popup
	{
		/// <summary>
		/// Replaced on each RequestFollow; SendFollow polls its waiting flag.
		/// </summary>
		private FriendRequester requester;
		private OtherPlayer otherPlayer;

		/// <summary>
		/// False from SetContents until TapWait sets it one second later; while false, Hide returns
		/// without closing.
		/// </summary>
		private bool isReady = true;

		public static FollowConfirmPopup Show(OtherPlayer _otherPlayer)
		{
			FollowConfirmPopup popup = Popup.Create(750f, 500f, (GameObject _gameObject) =>
				{
					return _gameObject.AddComponent<FollowConfirmPopup>();
				}, false)
				as FollowConfirmPopup;
			popup.SetContents(_otherPlayer);
			return popup;
		}

		public void SetContents(OtherPlayer _otherPlayer)
		{
			isReady = false;
			otherPlayer = _otherPlayer;

			var obj = Object.Instantiate(
				Resources.Load<GameObject>("UI/Popup/FollowConfirm")
			);
			obj.transform.SetParent(contents.transform, false);

			var btnOk = obj.transform.Find("ButtonOK").GetComponent<Button>();
			btnOk.onClick.AddListener(() =>
				{
					RequestFollow();
				}
			);
			var btnNo = obj.transform.Find("ButtonNO").GetComponent<Button>();
			btnNo.onClick.AddListener(() =>
				{
					Hide();
					SoundPlayer.Instance.PlayButtonCancel();
				}
			);
				
			var followNum = obj.transform.Find("FollowNum").GetComponent<Text>();
			var otherPlayerObj = obj.transform.Find("OtherPlayer").transform;
			var otherPlayerName = otherPlayerObj.transform.Find("name").GetComponent<Text>();
			var otherPlayerLv = otherPlayerObj.transform.Find("lv").GetComponent<Text>();
			var otherPlayerLastLogin = otherPlayerObj.transform.Find("lastLogin").GetComponent<Text>();
			var otherPlayerComment = otherPlayerObj.transform.Find("comment").GetComponent<Text>();
			var ememitter = otherPlayerObj.transform.Find("IconEmitter").gameObject;

			// A null name falls back to the player id.
			otherPlayerName.text = (_otherPlayer.name == null) ? _otherPlayer.playerId.ToString() : _otherPlayer.name;
			otherPlayerLv.text = string.Format(I18n.Instance.t("lv_with_param"), _otherPlayer.level);
			otherPlayerLastLogin.text = I18n.Instance.t("last_login") + " " + _otherPlayer.lastPlayTime;
			otherPlayerComment.text = _otherPlayer.comment;

			// Follow count over limit, e.g. 3 and 20 give "3/20".
			followNum.text = GameManager.GetPlayer().followNum + "/" + GameManager.GetPlayer().followLimit;

			var icon = AvatarHelper.CreateIcon(_otherPlayer);
			icon.transform.SetParent(ememitter.transform, false);
			icon.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

			StartCoroutine(TapWait());
		}

		private IEnumerator TapWait()
		{
			yield return new WaitForSeconds(1.0f);
			isReady = true;
		}

		public void RequestFollow()
		{
			LoadingManager.Instance.ShowLoading(1.0f);
			requester = new FriendRequester();
			requester.SendFollow(otherPlayer);
			SoundPlayer.Instance.PlayButtonOK();
			// Started by name after the request is sent, so the coroutine has a requester to wait
			// on.
			StartCoroutine("SendFollow");
		}

		private IEnumerator SendFollow()
		{
			// Polls once per frame until the request finishes.
			while (requester.waiting) { yield return null; }

			var popup = FollowSuccessPopup.Show(otherPlayer, GameManager.GetPlayer().followNum, GameManager.GetPlayer().followLimit, () =>
				{
					// Calls base.Hide directly, so the isReady check is skipped.
					base.Hide();
				}
			);
			popup.transform.SetParent(transform, false);

			LoadingManager.Instance.HideLoading();
		}

		public override void Hide()
		{
			if (!isReady)
			{
				return;
			}

			base.Hide();
		}
	}
}
