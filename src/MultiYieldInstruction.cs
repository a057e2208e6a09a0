/*
 * Lets a coroutine wait until every wrapped custom yield instruction has stopped waiting.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiYieldInstruction : CustomYieldInstruction
{
	List<CustomYieldInstruction> checkList = new List<CustomYieldInstruction>();

	public MultiYieldInstruction(IEnumerable<CustomYieldInstruction> list) {
		checkList.AddRange(list);
	}

	/// <summary>
	/// ORs all the children, so one child that is still waiting keeps the whole wait going; an
	/// empty list finishes at once.
	/// </summary>
	public override bool keepWaiting {
		get {
			bool keepWaiting = false;
			for (int i = 0; i < checkList.Count; i++)
			{
				keepWaiting |= checkList[i].keepWaiting;
			}
			return keepWaiting;
		}
	}
}
