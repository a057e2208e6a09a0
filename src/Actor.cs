/*
 * Bundles a model, view and controller into one actor and keeps its pause state as bit flags. The
 * constructor calls each part's Init in model, view, controller order, skipping nulls, then
 * InitPause. Dispose tears the parts down in the same order and then clears every component and
 * logic reference. Pause state is held in three flag sets: the active pause, a one-shot ignore set
 * that RemovePause clears, and a permanent ignore set that only subclasses can add to.
 */
using UnityEngine;

namespace Saga
{
	public class Actor
	{
		/// <summary>
		/// Each level is its own bit so levels combine: SKILL is 2, UI_PAUSE is 4, ALL is 6.
		/// </summary>
		public enum PauseLevel
		{
			NONE = 0,
			SKILL = 1 << 1,
			UI_PAUSE = 1 << 2,
			ALL = SKILL | UI_PAUSE
		};

		public ActorModel model;
		public ActorView view;
		public ActorController controller;
		public ActorAI logic;

		private PauseLevel pauseLevel = PauseLevel.NONE;
		private PauseLevel onceIgnorePauseLevel = PauseLevel.NONE;
		private PauseLevel everIgnorePauseLevel = PauseLevel.NONE;

		public ActorAI skillLogic;

		/// <summary>
		/// A set skillLogic overrides logic; clearing it falls back to logic.
		/// </summary>
		public ActorAI CurrentLogic
		{
			get { return skillLogic ?? logic; }
		}

		public Actor(ActorModel _model, ActorView _view, ActorController _controller)
		{
			model = _model;
			view = _view;
			controller = _controller;

			if (model != null)
			{
				model.Init(view);
			}
			if (view != null)
			{
				view.Init(model, controller);
			}
			if (controller != null)
			{
				controller.Init(model, view);
			}

			InitPause();
		}

		/// <summary>
		/// Lets an Actor reference be used as a condition, where a null reference is false.
		/// </summary>
		public static implicit operator bool(Actor exists)
		{
			return exists != null;
		}

		public string ActorId
		{
			get { return model != null ? model.actorId : string.Empty; }
		}

		public virtual void Dispose()
		{
			if (model != null)
			{
				model.Dispose();
			}

			// Unity's bool conversion is false for a view that is null or already destroyed.
			if (view)
			{
				view.Dispose();
			}

			if (controller != null)
			{
				controller.Dispose();
			}

			model = null;
			view = null;
			controller = null;
			logic = null;
			skillLogic = null;
		}

		public static Actor CreateCharacterBase(string _actorId, Character _info, bool useCache = false)
		{
			var controller = new CharacterBaseController();
			var model = new CharacterBaseModel(_actorId, _info);
			var view = CharacterBaseView.CreateCharacter(_info, useCache);
			var actor = new Actor(model, view, controller);

			return actor;
		}

		#region Pause

		/// <summary>
		/// Adds bits without clearing the others and returns the combined set, e.g. SKILL then
		/// UI_PAUSE gives ALL (6).
		/// </summary>
		public PauseLevel SetPause(PauseLevel _pauseLevel)
		{
			return this.pauseLevel |= _pauseLevel;
		}

		public PauseLevel SetIgnorePause(PauseLevel _pauseLevel)
		{
			return this.onceIgnorePauseLevel |= _pauseLevel;
		}

		protected PauseLevel SetEverIgnorePause(PauseLevel _pauseLevel)
		{
			return this.everIgnorePauseLevel |= _pauseLevel;
		}

		public bool IsIgnorePause(PauseLevel _pauseLevel)
		{
			// True when any requested bit is in either ignore set, so IsIgnorePause(ALL) holds
			// even if only SKILL is ignored.
			return (this.onceIgnorePauseLevel & _pauseLevel) != PauseLevel.NONE || (PauseLevel.NONE != (this.everIgnorePauseLevel & _pauseLevel));
		}

		/// <summary>
		/// Clears the bits from the active pause and the one-shot ignore set but not the permanent
		/// one; e.g. paused at ALL, RemovePause(SKILL) returns UI_PAUSE (4).
		/// </summary>
		public PauseLevel RemovePause(PauseLevel _pauseLevle)
		{
			this.onceIgnorePauseLevel &= ~_pauseLevle;
			return this.pauseLevel &= ~_pauseLevle;
		}

		protected virtual void InitPause()
		{
			if (view)
				view.gameObject.layer = LayerMask.NameToLayer("FieldObject");
		}
		#endregion

		public string GetName()
		{
			return this.GetType().Name;
		}
		protected void Log(string message)
		{
		}

		public void SetPauseColor(PauseLevel _pauseLevel)
		{
			if ((_pauseLevel & PauseLevel.SKILL) == PauseLevel.SKILL || (_pauseLevel & PauseLevel.UI_PAUSE) == PauseLevel.UI_PAUSE)
			{
				if (view != null)
				{
					int _state = 2;
					// SKILL wins when both bits are set, so ALL gives the same state as SKILL
					// alone.
					if ((_pauseLevel & PauseLevel.SKILL) == PauseLevel.SKILL)	_state = 32;

					view.SetPauseColor(_state);
				}
			}
		}

		public void SetResumeColor(PauseLevel _pauseLevel)
		{
			if ((_pauseLevel & PauseLevel.SKILL) == PauseLevel.SKILL || (_pauseLevel & PauseLevel.UI_PAUSE) == PauseLevel.UI_PAUSE)
			{
				if (view != null)
				{
					int _state = 2;
					if ((_pauseLevel & PauseLevel.SKILL) == PauseLevel.SKILL) _state = 32;

					view.SetResumeColor(_state);
				}
			}
		}

		public virtual void OnPause()
		{
			if (!view)
				return;

			view.OnPause();
		}

		public virtual void OnResume()
		{
			if (!view)
				return;

			view.OnResume();
		}
	}
}
