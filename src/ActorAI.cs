/*
 * Keeps the battle model and actor id for one actor's AI. Both hooks are empty in this base class,
 * and RunBattleWaveMain returns null, so subclasses supply the behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Saga {
	public class ActorAI {
		protected BattleModel battleModel;
		protected string actorId;

		public ActorAI(BattleModel _model , string _actorId) {
			battleModel = _model;
			actorId = _actorId;
		}
		~ActorAI() {
		}

		public virtual List<BattleCommand> RunBattleWaveMain(){
			return null;
		}

		public virtual void RunBattleRemoteMain(Vector3 _position)
        {
            return;
		}
	}
}
