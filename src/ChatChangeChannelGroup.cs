/*
 * Exposes a Content object for a channel-change group, assigned in the inspector.
 */
using UnityEngine;

namespace Saga
{
	public class ChatChangeChannelGroup : MonoBehaviour
	{
		public GameObject Content = null;
	}
}
