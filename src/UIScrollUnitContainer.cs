using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// The scrolled unit list with its filter tabs: each tab passes its request on to every filter
	/// added, and the mercenary callback hears whether the mercenary area is now shown.
	/// </summary>
	public class UIScrollUnitContainer : MonoBehaviour, IUIUnitsListFilterable
	{
		private List<IUIUnitsListFilterable> filters = new List<IUIUnitsListFilterable>();

		/// <summary>
		/// Called after each tab change, true when the mercenary area is shown.
		/// </summary>
		public Action<bool> mercenaryCallback;

		/// <summary>
		/// Tab changes play the button sound only while this is true.
		/// </summary>
		public bool isPlaySE = true;

		/// <summary>
		/// The space kept free above the list.
		/// </summary>
		public int offsetTop
		{
			get { return -(int)((RectTransform)transform).offsetMax.y; }
			set
			{
				RectTransform rectTransform = (RectTransform)transform;
				rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -value);
			}
		}

		/// <summary>
		/// A filter already added is not added again.
		/// </summary>
		public void AddFilter(IUIUnitsListFilterable _filter)
		{
			if (!filters.Contains(_filter))
			{
				filters.Add(_filter);
			}
		}

		public void ShowAllUnits()
		{
			Show((IUIUnitsListFilterable _filter) => _filter.ShowAllUnits(), false);
		}

		public void ShowFrontUnits()
		{
			Show((IUIUnitsListFilterable _filter) => _filter.ShowFrontUnits(), false);
		}

		public void ShowMagicUnits()
		{
			Show((IUIUnitsListFilterable _filter) => _filter.ShowMagicUnits(), false);
		}

		public void ShowRearUnits()
		{
			Show((IUIUnitsListFilterable _filter) => _filter.ShowRearUnits(), false);
		}

		public void ShowMercenaryArea()
		{
			Show((IUIUnitsListFilterable _filter) => _filter.ShowMercenaryArea(), true);
		}

		private void Show(Action<IUIUnitsListFilterable> _show, bool _isMercenary)
		{
			if (isPlaySE)
			{
				SoundPlayer.Instance.PlayButtonOK();
			}

			foreach (IUIUnitsListFilterable filter in filters)
			{
				_show(filter);
			}

			if (mercenaryCallback != null)
			{
				mercenaryCallback(_isMercenary);
			}
		}
	}
}
