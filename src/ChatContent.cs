/*
 * Holds one chat message with its sender and recipient details. The Target properties pick the
 * other party: the recipient when isOwnMessage is true, and the sender otherwise.
 */
using System;

namespace Saga
{
	public class ChatContent
	{
		public int AvatarIcon { get; set; }
		public int AvatarFrame { get; set; }
		public int ToAvatarIcon { get; set; }
		public int ToAvatarFrame { get; set; }

		public string Content { get; set; }
		public string PlayerName { get; set; }
		public string ToPlayerName { get; set; }
		public string FromId { get; set; }
		public string ToId { get; set; }
		/// <summary>
		/// ChatMessageItem shows elapsed time only when this is greater than 0.
		/// </summary>
		public long dateTime { get; set; }
		public long lastReadTime { get; set; }

		public String Link { get; set; }

		public bool isOwnMessage { get; set; }

		/// <summary>
		/// For a message you sent this is the recipient's id, and for a received one the sender's.
		/// </summary>
		public string TargetId
		{
			get
			{
				return isOwnMessage ? this.ToId : this.FromId;
			}
		}

		public string TargetName
		{
			get
			{
				return this.isOwnMessage ? this.ToPlayerName : this.PlayerName;
			}
		}

		public int TargetAvatarIcon
		{
			get
			{
				return this.isOwnMessage ? this.ToAvatarIcon : this.AvatarIcon;
			}
		}

		public int TargetAvatarFrame
		{
			get
			{
				return this.isOwnMessage ? this.ToAvatarFrame : this.AvatarFrame;
			}
		}
	}
}
