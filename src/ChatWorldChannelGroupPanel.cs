/*
 * One selectable row in the channel group popup: it shows its range as text and, when clicked,
 * plays the OK sound and reports its stored index back to the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
public class ChatWorldChannelGroupPanel : MonoBehaviour {
	[SerializeField] Text channelGroupText;
	ChatChangeChannelGroupPopup chatChangeChannelGroupPopup;
	int index;
	ChatWorldChannels.MyRange myRange;

	public void Initialize(ChatChangeChannelGroupPopup _chatChangeChannelGroupPopup, int _index, ChatWorldChannels.MyRange _myRange) {
		chatChangeChannelGroupPopup = _chatChangeChannelGroupPopup;
		index = _index;
		myRange = _myRange;

		channelGroupText.text = myRange.ToString();
	}

	public void OnClick() {
		SoundPlayer.Instance.PlayButtonOK();
		chatChangeChannelGroupPopup.OnClickPanel(index);
	}
}
}
