/*
 * A chat message item with a delete button, whose delete icon is hidden for the Japanese locale
 * and shown otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
public class ChatListItem : ChatMessageItem
{
	public Button deleteButton;
	public GameObject iconDelete;

	void Awake()
	{
		if ( I18n.Instance.isJapanese ) {
			this.iconDelete.SetActive( false );
		} else {
			this.iconDelete.SetActive( true );
		}
	}
}
}
