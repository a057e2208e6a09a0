/*
 * Minimal controller for a skill actor: its id comes from the model and its position from the
 * view's transform. Init requires a SkillActorView, and Dispose destroys that view component and
 * drops both references.
 */
using System;
using UnityEngine;

namespace Saga
{
		public class SkillActorController : ActorController
		{
				public SkillActorController ()
				{
				}

				// Signiture
				public ActorModel model;
				public SkillActorView view;

				#region implemented abstract members of ActorController
				// Fucntion
				public override string ActorId {
						get {
								return model.actorId;
						}
				}

				public override Vector3 Position {
						get {
								return view.transform.position;
						}
				}

				public override void Init (ActorModel _model, ActorView _view)
				{
						model = _model;
						view = (SkillActorView)_view;
				}

				public override void Dispose ()
				{
						UnityEngine.Object.Destroy (view);
						model = null;
						view = null;
				}

				public override bool IsEnable ()
				{
						// Skill actors never report themselves as disabled.
						return true;
				}
				#endregion

				public void SetPosition (Vector3 _pos)
				{
						view.transform.position = _pos;
				}
		}
}
