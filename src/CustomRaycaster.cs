/*
 * Adds a zero-distance hit on CameraUIView whenever the result list is still empty after the
 * standard UI raycast, so that object receives pointer events nothing else caught.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Saga {
	public class CustomRaycaster : GraphicRaycaster {

		[SerializeField]
		public GameObject CameraUIView;

		public override void Raycast (PointerEventData _eventData, List<RaycastResult> _resultAppendList) {
			base.Raycast(_eventData, _resultAppendList);

			RaycastResult result = new RaycastResult();
			// base.Raycast() 内で他にあたり判定にヒットしている場合何もしない
			if(0 < _resultAppendList.Count) {
				return;
			}
			result.distance = 0;
			result.gameObject = CameraUIView;
			result.index = 0;
			result.module = this;
			_resultAppendList.Add(result);
		}
	}
}
