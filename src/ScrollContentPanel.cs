/*
 * Reparents scroll items under this object while keeping their local layout values; null items are
 * skipped and an empty list does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	public class ScrollContentPanel : MonoBehaviour
	{
		public void AddContent (ScrollItem _content)
		{
			if (_content == null) {
				return;
			}

			_content.transform.SetParent (this.transform, false);
		}

		public void AddContents (List<ScrollItem> _contents)
		{
			if (_contents.Count == 0) {
				return;
			}

			foreach (ScrollItem item in _contents) {
				AddContent (item);
			}
		}
	}
}
