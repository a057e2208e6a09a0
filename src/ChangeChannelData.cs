/*
 * Holds a channel cell's locale marker and its text, which ChatChannelRow hides when there is no
 * locale text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeChannelData : MonoBehaviour
{
	[SerializeField]
	public Transform locale;

	[SerializeField]
	public Text localeText;
}
