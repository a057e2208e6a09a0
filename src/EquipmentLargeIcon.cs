/*
 * Shows one equipment item's large artwork and turns pointer input into click and long-press
 * callbacks. Initialize stores the item, gives the image its own copy of the base material and
 * hides the object until the asset bundle callback has set both the main and mask textures; then
 * it shows the object and clears isLoading. Pointer down starts a 0.6 second coroutine that marks
 * a long press and fires longPressAction. Pointer up fires clickAction only if no long press
 * happened and the pointer was not dragging, and both up and exit cancel a pending long press.
 * Callers register the two callbacks through SetClickAction and SetLongPressAction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;

namespace Saga
{
    public class EquipmentLargeIcon : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        protected enum STATE
        {
            NONE,
            LONG_PRESS
        }

        public enum DefineParts
        {
            NONE
        }

		public Equipment data {get; private set; }

		/// <summary>
		/// True when a character wears the item either directly or as a skin; an id of 0 on both
		/// means no one wears it.
		/// </summary>
		public bool isEquiped
		{
			get { return data.equippedCharacterId != 0 || data.skinEquippedCharacterId != 0; }
		}

		public int equipmentType {
			get { return data.equipmentType; }
		}
		
		protected bool isPressed;
		protected IEnumerator coroutine;
		protected bool enableClick = true;
        public UnityAction<EquipmentLargeIcon, Equipment> clickAction { get; protected set; }
        public UnityAction<EquipmentLargeIcon, Equipment> longPressAction { get; protected set; }

        public bool isLoading { get; protected set; }

		[SerializeField] protected Image imageIcon;
        [SerializeField] protected Material baseMaterial;
		[SerializeField] public Animator animator {get; protected set;}
		/// <summary>
		/// Set to LONG_PRESS when the press timer fires and reset to NONE on release or exit, so
		/// the release that ends a long press is not also taken as a click.
		/// </summary>
		protected STATE state = STATE.NONE;
		const int POSIOTION_TEXT_LEVEL_HIGH = -4;
		const int POSIOTION_TEXT_LEVEL_LOW  = -34;

		bool IsParts(DefineParts _part1, DefineParts _part2)
		{
			return ((_part1 & _part2) != 0);
		}

		public void Initialize(Equipment _data, DefineParts _defParts = DefineParts.NONE, bool _isPopup = false)
		{
			data = _data;
			enableClick = true;
            isLoading = true;
			animator = this.GetComponent<Animator>();

            // Without a base material the method returns here, so isLoading stays true and no
            // textures are loaded.
            if (baseMaterial == null)
            {
                return;
            }

            string pathMain = ResourceManager.GetLargeItemAssetBasePath(data.equipmentId);
            string pathMask = ResourceManager.GetLargeItemAssetMaskPath(data.equipmentId);

            var pathes = new System.Collections.Generic.Dictionary<string, AssetType>
            {
                { pathMain, AssetType.COMMON },
                { pathMask, AssetType.COMMON }
            };

            // Each icon gets its own material copy, so setting textures below leaves the shared
            // base material and other icons unchanged.
            imageIcon.material = Instantiate(baseMaterial);
            // The icon stays hidden until the callback has applied both textures.
            this.gameObject.SetActive(false);
            
            Singleton<ResourceManager>.Instance.GetAssetBundle(pathes, false, (string[] _pathes) =>
            {
                // Unity's equality makes a destroyed component compare equal to null, so a load
                // that finishes after the icon was destroyed does nothing.
                if (this == null || this.gameObject == null)
                {
                    return;
                }

                imageIcon.material.SetTexture(Shader.PropertyToID("_MainTex"), Singleton<ResourceManager>.Instance.Fetch<Texture>(pathMain));
                imageIcon.material.SetTexture(Shader.PropertyToID("_MaskTex"), Singleton<ResourceManager>.Instance.Fetch<Texture>(pathMask));
                this.gameObject.SetActive(true);
                isLoading = false;
            });
		}

        /// <summary>
        /// サイズ変更
        /// </summary>
        public void ChangeScale(Vector3 _scale)
        {
            transform.localScale = _scale;
        }

        public void ChangeScale(float _scale)
        {
            ChangeScale(new Vector3(_scale, _scale, _scale));
        }

        /// <summary>
        /// 指定のSizeに合わせてScaleを計算し変更
        /// </summary>
        public void ChangeSize(Vector2 _toSize)
        {
            var rectTransform = transform.GetComponent<RectTransform>();
            // Scale is the target size over the rect's own size on each axis, with z fixed at 1;
            // e.g. a 200×100 rect sized to 100×100 gets scale (0.5, 1, 1).
            this.ChangeScale(new Vector3(_toSize.x / rectTransform.sizeDelta.x, _toSize.y / rectTransform.sizeDelta.y, 1));
        }

		private void SetIcon(int _id)
		{
			if(imageIcon != null)
            	imageIcon.sprite = Singleton<ResourceManager>.Instance.FetchItemIcon(_id);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			ChangePressedState(true);
		}
		
		public void OnPointerUp(PointerEventData eventData)
		{
			// A click needs a press that began on this icon, no long press during it, and no drag.
			if (isPressed && state != STATE.LONG_PRESS && !eventData.dragging)
			{
				CallClicked();
			}
			ChangePressedState(false);
		}
		
		public void OnPointerExit(PointerEventData eventData)
		{
			ChangePressedState(false);
		}
		
		
		private void ChangePressedState(bool _isPressed)
		{
			// Only real changes act, so a second down does not restart the timer and a second up
			// or exit does nothing.
			if (_isPressed != isPressed)
			{
				if (_isPressed)
				{
					SafetyStartCoroutine(PressCoroutine());
				}
				else
				{
					StopCoroutine();
					state = STATE.NONE;
				}
				isPressed = _isPressed;
			}
		}
		
		
		/// <summary>
		/// Any running press coroutine is stopped first, so at most one timer runs per icon.
		/// </summary>
		protected void SafetyStartCoroutine(IEnumerator _coroutine)
		{
			StopCoroutine();
			coroutine = _coroutine;
			StartCoroutine(coroutine);
		}

		protected void StopCoroutine()
		{
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
			}
		}
		
		private IEnumerator PressCoroutine()
		{
			yield return new WaitForSeconds(0.6f);
			CallLongPressed();
		}
		
		private void CallClicked()
		{
			if (clickAction != null)
			{
                if (enableClick == false)
                {
                    return;
                }
                clickAction(this, data);
			}
		}

		private void CallLongPressed()
		{
			// The state is set even when no handler is registered, so the following release still
			// does not count as a click.
			state = STATE.LONG_PRESS;
			if (longPressAction != null)
			{
				longPressAction(this, data);
			}
		}
		
		public void SetClickAction(UnityAction<EquipmentLargeIcon, Equipment> _action)
		{
			clickAction = _action;
		}
		
		public void SetLongPressAction(UnityAction<EquipmentLargeIcon, Equipment> _action)
		{
			longPressAction = _action;
		}
	}
}
