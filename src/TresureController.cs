/*
 * Links a chest's model and view, and answers its child view's fade events with global
 * notifications that show the reward and remove the chest.
 */
using UnityEngine;

namespace Saga
{
	public class TresureController : ActorController, TresureChildView.IAnimationListener, NotifyHandler.INotifyListener
	{
		public ActorModel model;

		public TresureView view;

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
				return this.view.transform.position;
			}
		}

		public override void Init(ActorModel _model, ActorView _view)
		{
			this.model = _model;
			// The cast throws if _view is not a TresureView.
			this.view = (TresureView)_view;
		}

		public override void Dispose()
		{
			this.model = null;
			this.view = null;
		}

		public override bool IsEnable()
		{
			return true;
		}

		public void TresureBoxEffectEnd()
		{
			// Reuses the click path, so the chest opens only if it is in its Wait state.
			this.view.childView.OnMouseDown();
		}

		public void NotifyFadeStart()
		{
			// The reward display is placed at the chest position.
			Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyShowTresureItem", new object[]
			{
				this.view.transform.position
			});
		}

		public void NotifyFadeEnd()
		{
			// The chest is deactivated only once its clip has played to the end.
			this.view.SetDisable();
			object[] param = new object[]
			{
				this.model.actorId
			};
			// Posted after the view is disabled, with the actor id as the only parameter.
			Singleton<NotificationCenter>.Instance.PostNotification("GlobalNotifyTresureRemove", param);
		}
	}
}
