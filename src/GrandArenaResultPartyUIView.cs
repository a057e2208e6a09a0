/*
 * Holds a result team's win and lose icons, number text, unit list and data button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// GrandArenaのチーム表示
	/// </summary>
	public class GrandArenaResultPartyUIView : MonoBehaviour
	{
		public GameObject winIcon;
		public GameObject loseIcon;
		public Text textNo;
		public GameObject UnitList;
		public Button btnData;
	}
}
