/*
 * Toggle that shows onObject while it is on and hides it while it is off by listening to its own
 * onValueChanged. The listener is added in Awake and OnEnable and removed in OnDisable. Removing
 * before adding keeps at most one registration.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// Toggle用標準機能追加クラス（オン/オフにあわせて表示を切り替えるオブジェクトのセット機能を追加）
	/// </summary>
	public class CustomToggle : Toggle
	{
		/** 切り替えに利用
		 * オンになった場合はオブジェクトを表示・オフになった場合にはオブジェクトを非表示とする
		 */
		public  GameObject onObject;

		protected override void Awake()
		{
			onValueChanged.RemoveListener( ToggleAction );
			onValueChanged.AddListener( ToggleAction );
			base.Awake();
		}

		protected override void OnEnable()
		{
			onValueChanged.RemoveListener( ToggleAction );
			onValueChanged.AddListener( ToggleAction );
			base.OnEnable();
		}

		protected override void OnDisable()
		{
			onValueChanged.RemoveListener( ToggleAction );
			base.OnDisable();
		}

		public override void Rebuild( CanvasUpdate executing )
		{
			base.Rebuild( executing );
		}

		public void ToggleAction( bool _bool )
		{
			// SetActive is called only when the object's own active flag differs from the new
			// value.
			if( onObject != null && onObject.gameObject.activeSelf!=_bool ) {
				onObject.gameObject.SetActive( _bool );
			}
		}

		/// <summary>
		/// Assigning a new object does not sync its visibility; that waits for the next value
		/// change.
		/// </summary>
		public void SetOnObject( GameObject _object )
		{
			onObject = _object;
		}
	}
}
