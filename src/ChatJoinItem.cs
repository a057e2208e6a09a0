/*
 * Shows a localized join message for a world channel and reports a fixed 400 by 40 size with no
 * flexible space to Unity's layout system.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
public class ChatJoinItem : MonoBehaviour, ILayoutElement
{
	[SerializeField]
	private I18nText joinMessage;

	private int textByteCount;

	private float rayoutHeight = 40f;
	private float rayoutWidth = 400f;

	public void SetContent( string _roomId )
	{
		if ( this.joinMessage != null ) {
			// The template's {0} placeholder receives the room id.
			string text = I18n.Instance.t( "world_channel_join_message", string.Empty );
			this.joinMessage.text = string.Format( text, _roomId );
		}
	}

	// Layout Element =============================================================================

	#region ILayoutElement

	public virtual float flexibleHeight { get { return 0f; } }

	public virtual float flexibleWidth { get { return 0f; } }

	public virtual int layoutPriority { get { return 0; } }

	public virtual float minHeight { get { return this.rayoutHeight; } }

	public virtual float minWidth { get { return this.rayoutWidth; } }

	public virtual float preferredHeight { get { return this.rayoutHeight; } }

	public virtual float preferredWidth { get { return this.rayoutWidth; } }

	/// <summary>
	/// These are empty because every reported size is a fixed field value.
	/// </summary>
	public virtual void CalculateLayoutInputHorizontal() { }

	public virtual void CalculateLayoutInputVertical() { }
	#endregion ILayoutElement

}
}
