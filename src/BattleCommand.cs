/*
 * One queued call for an actor: the actor id, a method name as a string, and its arguments as an
 * untyped object list, all stored as passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Saga {
	public class BattleCommand {

		public string actorId;
		public string method = string.Empty;
		public List<System.Object> param;
		
		public BattleCommand(string _actorId , string _command , List<System.Object> _param){
			param = _param;
			actorId = _actorId;
			method = _command;
		}
	}
}
