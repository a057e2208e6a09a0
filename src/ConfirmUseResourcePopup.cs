/*
 * Opens a confirmation popup for spending a resource and attaches it under a given parent. Show
 * maps a content type code to a ResourceType. Item and token types go through SetContentsOtherItem
 * so that an icon can be loaded for the content id, other types go through SetContents, and
 * unknown codes use NONE. ShowSkillPoint also passes the amount the player holds. Both paths build
 * the same prefab, give its view an OK callback and a cancel callback, and UpdateAmount and
 * UpdateConfirmText forward to that view, doing nothing before it exists.
 */
using Saga;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class ConfirmUseResourcePopup : Popup
	{

		private ConfirmUseResourceUIView view;

		public ConfirmUseResourcePopup()
		{
		}

		/// <summary>
		/// _contentId is read only for the item and token types.
		/// </summary>
		public static ConfirmUseResourcePopup Show(int _resourceContentType, int _value, string _confirmText, Transform _parent, Action _action, int _contentId = 0)
		{
			ConfirmUseResourcePopup popup = Popup.Create(600f, 450f, (GameObject _gameObject) => _gameObject.AddComponent<ConfirmUseResourcePopup>()) as ConfirmUseResourcePopup;
			ConfirmUseResourceUIView.ResourceType resourceType = ConfirmUseResourceUIView.ResourceType.NONE;
            switch (_resourceContentType)
            {
                case CommonConst.CONTENT_TYPE_MANA:
                    resourceType = ConfirmUseResourceUIView.ResourceType.MANA;
                    popup.SetContents(resourceType, _value, _confirmText, _action);
                    break;
                case CommonConst.CONTENT_TYPE_GEM:
					resourceType = ConfirmUseResourceUIView.ResourceType.GEM;
                    popup.SetContents(resourceType, _value, _confirmText, _action);
                    break;
                case CommonConst.CONTENT_TYPE_ITEM:
					resourceType = ConfirmUseResourceUIView.ResourceType.ITEM;
                    popup.SetContentsOtherItem(resourceType, _contentId, _value, _confirmText, _action);
					break;
                case CommonConst.CONTENT_TYPE_STAMINA:
					resourceType = ConfirmUseResourceUIView.ResourceType.STAMINA;
                    popup.SetContents(resourceType, _value, _confirmText, _action);
                    break;
                case CommonConst.CONTENT_TYPE_TOKEN:
                    resourceType = ConfirmUseResourceUIView.ResourceType.TOKEN;
                    popup.SetContentsOtherItem(resourceType, _contentId, _value, _confirmText, _action);
                    break;
                default:
                    popup.SetContents(resourceType, _value, _confirmText, _action);
			        break;
            }

			// The parent is set after the contents are built. Passing false keeps the local
			// position, rotation and scale rather than the world position.
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		public static ConfirmUseResourcePopup ShowSkillPoint(int _value, string _confirmText, int _haveAmount, Transform _parent, Action _action)
		{
			ConfirmUseResourcePopup popup = Popup.Create(600f, 450f, (GameObject _gameObject) => _gameObject.AddComponent<ConfirmUseResourcePopup>()) as ConfirmUseResourcePopup;
			popup.SetContents(ConfirmUseResourceUIView.ResourceType.SKILL_POINT, _value, _confirmText, _action, _haveAmount);
			popup.transform.SetParent(_parent, false);
			return popup;
		}

		/// <summary>
		/// haveAmount defaults to -1, which the view takes as no owned count and uses to hide the
		/// owned-amount row.
		/// </summary>
		protected void SetContents(ConfirmUseResourceUIView.ResourceType _resourceType, int _value, string _confirmText, Action _action, int haveAmount = -1)
		{
			GameObject contentObject = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("UI/Popup/ConfirmUseResource"));
			contentObject.transform.SetParent(this.contents.transform, false);
			view = contentObject.GetComponent<ConfirmUseResourceUIView>();
			view.Initialize(_resourceType, _value, _confirmText, delegate()
			{
				if (_action != null)
				{
					_action();
				}
				// The OK path runs the caller's action, then calls base.Hide directly, skipping
				// this class's override. As a result, only the OK sound plays and not the cancel
				// sound.
				base.Hide();
				SoundPlayer.Instance.PlayButtonOK();
			}, delegate()
			{
				// Cancel goes through the override, which hides the popup and plays the cancel
				// sound.
				Hide();
			}, haveAmount);
		}

		protected void SetContentsOtherItem(ConfirmUseResourceUIView.ResourceType _resourceType, int _contentId, int _value, string _confirmText, Action _action, int haveAmount = -1)
		{
			GameObject contentObject = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("UI/Popup/ConfirmUseResource"));
			contentObject.transform.SetParent(this.contents.transform, false);
			view = contentObject.GetComponent<ConfirmUseResourceUIView>();
			view.InitializeOtherItem(_resourceType, _contentId, _value, _confirmText, delegate()
			{
				if (_action != null)
				{
					_action();
				}
			    base.Hide();
			    SoundPlayer.Instance.PlayButtonOK();
			}, delegate()
			{
				Hide();
			}, haveAmount);
		}

		public void UpdateAmount(int _num)
		{
			if (view != null)
			{
				view.UpdateAmount(_num);
			}
		}

		public void UpdateConfirmText(string _text)
		{
			if (view != null)
			{
				view.UpdateConfirmText(_text);
			}
		}

		/// <summary>
		/// Because this is an override, a caller that closes the popup through a Popup reference
		/// also gets the cancel sound.
		/// </summary>
		public override void Hide()
		{
			base.Hide();
			SoundPlayer.Instance.PlayButtonCancel();
		}
	}
}
