/*
 * Binds a character's model and view to the actor interface. Commands are dispatched by name, via
 * reflection, to public model methods that carry the CommandMethod attribute. Position comes from
 * the view, and defeated characters accept only the revive command.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;


namespace Saga
{
	public class CharacterBaseController : ActorController
	{
		// private
		private Dictionary<String, MethodInfo> methodInfoList;

		// public
		public CharacterBaseModel model;
		public CharacterBaseView view;

		public override string ActorId
		{
			get
			{
				return this.model.actorId;
			}
		}

		public override Vector3 Position
		{
			get
			{
				// The view is nulled by Dispose, so a disposed controller reports the origin.
				if(this.view == null)return Vector3.zero;

				if(this.view.Root != null)
				{
					return this.view.Root.transform.position;
				}else
				{
					return this.view.transform.position;
				}
			}
		}

		public override void Init(ActorModel _model, ActorView _view)
		{
			model = _model as CharacterBaseModel;
			view = _view as CharacterBaseView;

			// Methods are indexed by name, so two overloads both marked CommandMethod would make
			// Add throw on the duplicate key.
			methodInfoList = new Dictionary<string, MethodInfo>();
			Type type = model.GetType();

			MethodInfo[] infoList = type.GetMethods();
			for(int i = 0; i < infoList.Length; i++)
			{
				if(System.Attribute.IsDefined(infoList[i], typeof(CommandMethod)))
				{
					methodInfoList.Add(infoList[i].Name, infoList[i]);
				}
			}
		}

		public override void Dispose()
		{
			this.model = null;
			this.view = null;
		}

		public override bool IsEnable()
		{
			return !this.model.IsDefeat();
		}

		public override void ExecuteCommand(String _method, System.Collections.Generic.List<System.Object> _param)
		{
			if (!this.IsEnable())
			{
				// A defeated character ignores every command except this one, which has to get
				// through so it can be revived.
				if ("ChangePhaseRevive".Equals(_method))
				{

				}else
				{
					return;
				}
			}


			object[] param = new object[_param.Count];
			int index = 0;
			for (int i = 0; i < _param.Count; i++)
			{
				param[index] = _param[i];
				index++;
			}


			MethodInfo methodInfo = null;

			// Unknown command names are ignored silently, and any exception raised by the invoked
			// model method is discarded.
			if(!this.methodInfoList.TryGetValue(_method, out methodInfo)) return;


			try
			{
				methodInfo.Invoke(this.model, param);
			}
			catch(Exception)
			{
			}
		}
	}
}
