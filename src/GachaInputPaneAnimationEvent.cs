/*
 * Relays an animation event to code: CallResultEnd invokes the action assigned to resultEnd and
 * does nothing when none is set.
 */
using UnityEngine;
using System;

namespace Saga {
public class GachaInputPaneAnimationEvent : MonoBehaviour
{
	//-------------------------------------
	// Properties
	//-------------------------------------
	public Action resultEnd { get; set; }

	//-------------------------------------
	// Public Methods
	//-------------------------------------

	public void CallResultEnd()
	{
		if(resultEnd != null) resultEnd();
	}
}
}
