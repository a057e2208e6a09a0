/*
 * A ScriptableObject asset holding two party lists, each a list of ints, along with a debug
 * switch.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Saga {
	public class ConnectBattleDebugParameter : ScriptableObject
	{
		public static bool _isDebug = false;
		public static bool isDebug
		{
			get
			{
				// Returns false whatever _isDebug holds.
				return false;
			}
		}
		public List<int> Party1;
		public List<int> Party2;
	}
}
