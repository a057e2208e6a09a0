/*
 * Shows the orb state by index through the atlas changer, with goNone visible only for index 0.
 */
using UnityEngine;

namespace Saga.Characters
{
	public class OrbStateUIView : MonoBehaviour
	{
		[SerializeField]
		private AtlasAssetImageChanger changer;
		[SerializeField]
		private GameObject goNone;

		public void Change(int _index)
		{
			if (_index == 0)
			{
				goNone.SetActive(true);
			}
			else
			{
				goNone.SetActive(false);
			}
			changer.Change(_index);
		}
	}
}
