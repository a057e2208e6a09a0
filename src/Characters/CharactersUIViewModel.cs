/*
 * Relays character-screen UI actions to listener GameObjects: selection changes, view-state
 * switches and refresh events that carry a RefreshOption naming what changed. Refresh events first
 * update the serialized CharactersViewState directly, then reach every GameObject in
 * notifyGameObjects through ExecuteEvents. Each public On method is a one-line mapping onto one of
 * the three notify helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

namespace Saga.Characters
{
	public class CharactersUIViewModel : MonoBehaviour, IDisposable
	{
		public interface ISelectListener : IEventSystemHandler
		{
			void OnSelect (int _characterId);
		}

		public interface IRefreshListener : IEventSystemHandler
		{
			void OnRefresh (int _characterId, RefreshOption _option);
		}

		/// <summary>
		/// Tells refresh listeners which action changed the character; NONE is 0 and the rest count
		/// up from 1.
		/// </summary>
		public enum RefreshOption
		{
			NONE = 0,
			EQUIPPED_ORB,
			GRADE_UP,
			ENHANCED,
			EVOLUTION,
			RELEASE,
			EQUIPPED
		}

		public interface IChangeViewState : IEventSystemHandler
		{
			void OnChangeViewState (CharactersViewState.ViewState _viewState);
		}

		[SerializeField] CharactersViewState	viewState;

		public UISortCharacterIcon SortCharaIcon;

		public List<GameObject>					notifyGameObjects = new List<GameObject> ();

		public void OnSelect(int _characterId)
		{
			NotifyChange (_characterId);
		}

		public void ChangeViewState(CharactersViewState.ViewState _viewState)
		{
			// The status summary is shown for every view state except EQUIPMENT.
			viewState.DisplayStatusSummary (_viewState != CharactersViewState.ViewState.EQUIPMENT, false);
			NotifyChangeViewState (_viewState);
		}

		public void OnEquipOrb(int _characterId)
		{
			NotifyRefresh (_characterId, RefreshOption.EQUIPPED_ORB);
		}

		public void OnGradeUp(int _characterId)
		{
			NotifyRefresh (_characterId, RefreshOption.GRADE_UP);
		}

		public void OnEnhance(int _characterId)
		{
			NotifyRefresh (_characterId, RefreshOption.ENHANCED);
		}

		public void OnEvolution(int _characterId)
		{
			NotifyRefresh (_characterId, RefreshOption.EVOLUTION);
		}

		public void OnRelease(int _characterId)
		{
			NotifyRefresh (_characterId, RefreshOption.RELEASE);
		}

		public void OnEquip(int _characterId)
		{
			NotifyRefresh (_characterId, RefreshOption.EQUIPPED);
		}

		private void NotifyChange(int _characterId)
		{
			for (int i = 0; i < notifyGameObjects.Count; i++) 
			{
				var notify = notifyGameObjects [i];
				ExecuteEvents.Execute<ISelectListener>
				(notify, null, 
					(_tar, data) => 
					{
						_tar.OnSelect(_characterId);
					});
			}
		}

		private void NotifyRefresh(int _characterId, RefreshOption _option)
		{
			// The view state is updated before any listener, so listeners see its refreshed state.
			viewState.OnRefresh (_characterId, _option);
			for (int i = 0; i < notifyGameObjects.Count; i++) 
			{
				var notify = notifyGameObjects [i];
				ExecuteEvents.Execute<IRefreshListener>
				(notify, null, 
					(_tar, data) => 
					{
						_tar.OnRefresh(_characterId, _option);
					});
			}
		}

		private void NotifyChangeViewState(CharactersViewState.ViewState _viewState)
		{
			for (int i = 0; i < notifyGameObjects.Count; i++) 
			{
				var notify = notifyGameObjects [i];
				ExecuteEvents.Execute<IChangeViewState>
				(notify, null, 
					(_tar, data) => 
					{
					_tar.OnChangeViewState(_viewState);
					});
			}
		}

		public void Dispose ()
		{
			// Disposal broadcasts a selection of id 0 to every listener.
			NotifyChange (0);
		}
	}
}
