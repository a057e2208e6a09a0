using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The list of friends the player can open a chat with. Its cells (ItemChatPartner)
	/// read their player by index and mark the one selected here.
	/// </summary>
	public class ChatPartnerListUIView : MonoBehaviour
	{
		private ChatPartnerDictionary partners = new ChatPartnerDictionary();
		private ChatPartnerItem selectedPartner;

		/// <summary>
		/// Id of the selected player; 0 while nobody is selected.
		/// </summary>
		public int PlayerId { get; set; }

		/// <summary>
		/// Setting it moves the selection frame from the previous item to this one.
		/// </summary>
		public ChatPartnerItem SelectedPartner
		{
			get { return selectedPartner; }
			set
			{
				if (selectedPartner != null)
				{
					selectedPartner.SetSelectedFrame(false);
				}
				selectedPartner = value;
				if (selectedPartner != null)
				{
					selectedPartner.SetSelectedFrame(true);
				}
			}
		}

		private void OnEnable()
		{
			partners.SetList(ChatPartnerDictionary.TabCategory.FRIEND, new List<OtherPlayer>(GameManager.Instance.friendsHolder.GetFriends().Values));
		}

		/// <summary>
		/// The friend at _index, or null past the end of the list.
		/// </summary>
		public OtherPlayer GetFriend(int _index)
		{
			List<OtherPlayer> players = partners.GetList(ChatPartnerDictionary.TabCategory.FRIEND);
			if (_index < 0 || _index >= players.Count)
			{
				return null;
			}
			return players[_index];
		}
	}
}
