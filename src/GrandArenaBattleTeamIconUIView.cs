/*
 * Holds references to one team's win icon, lose icon and number text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class GrandArenaBattleTeamIconUIView : MonoBehaviour
	{
		public GameObject teamIconWin;
		public GameObject teamIconLose;
		public Text textNo;
	}
}
