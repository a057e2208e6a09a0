/*
 * A cooperation-request list item: Initialize fills the base player view, hides its online state,
 * and passes each Toggle change, with the player's id, to the callback set through ChangeToggle.
 */
namespace Saga
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>対象プレイヤーの協力申請全体を管理するView</summary>
	public class FriendRequestCooperationView : OtherPlayerBaseView
	{
		private Action<int, bool> toggleCallback;

		/// <summary>相手プレイヤーの情報を入力</summary>
		public override void Initialize(FriendRequester _requester, OtherPlayer _other, bool _isDetail = true)
		{
			base.Initialize(_requester, _other, _isDetail);

			// オンラインステート非表示
			this.transform.Find("OnlineState").gameObject.SetActive(false);

			var toggle = this.transform.GetComponent<Toggle>();
			toggle.onValueChanged.AddListener((bool _isOn) => {
				if(this.toggleCallback != null) 
				{
					this.toggleCallback(this.otherPlayer.playerId, _isOn);
				}
			});
		}

		public void ChangeToggle(Action<int, bool> _callback) 
		{
			this.toggleCallback = _callback;
		}
	}
}
