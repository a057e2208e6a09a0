using System;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// Menu button that opens the login bonus calendar of one category; a click hands the
	/// category id to the delegate set by the menu.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class CalendarLoginBonusButton : MonoBehaviour
	{
		[SerializeField]
		private int _categoryId;

		public int categoryId { get { return _categoryId; } }

		private Action<int> onClick;

		private void Awake()
		{
			GetComponent<Button>().onClick.AddListener(OnClick);
		}

		public void SetDelegate(Action<int> _onClick)
		{
			onClick = _onClick;
		}

		private void OnClick()
		{
			if (onClick != null)
			{
				onClick(_categoryId);
			}
		}
	}
}
