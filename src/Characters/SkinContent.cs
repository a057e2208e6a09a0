/*
 * Draws one skin slot cell as either an equipped skin icon or an empty slot, and forwards clicks
 * and long presses on that icon. Initialize loads the cell's frame sprite and stores the
 * callbacks; each SetUp call then clears the cell and draws the state that matches the given
 * equipment. An ImageChanger component switches the cell's artwork, using the ViewState value as
 * its index.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Saga.Characters
{
	public class SkinContent : MonoBehaviour
	{
		/// <summary>
		/// The values are passed to ImageChanger as indices, so their order must match the images
		/// set up in it.
		/// </summary>
		private enum ViewState : int
		{
			/// <summary>
			/// 着用中
			/// </summary>
			EQUIPPED = 0,

			/// <summary>
			/// 未着用
			/// </summary>
			NOT_EQUIP = 1,

			/// <summary>
			/// 未解放
			/// </summary>
			LOCK = 2,

			/// <summary>
			/// 他ユーザーキャラの未着用を別にしておく。
			/// </summary>
			NOR_EQUIP_OTHER = 3,
		}

		[SerializeField] private Image iconObject = null;
		[SerializeField] private ImageChanger imageChanger = null;

		private ViewState currentViewState = ViewState.EQUIPPED;

		/// <summary>
		/// Stays null when Initialize gets no click handler, so clicking the equipped icon then
		/// does nothing.
		/// </summary>
		private UnityAction clickAction = null;

		private System.Action<EquipmentIcon, Equipment> longPressAction = null;

		public void Initialize(System.Action _onClick, System.Action<EquipmentIcon, Equipment> _onLongPress)
		{
			// The frame sprite is loaded asynchronously from a sprite sheet and looked up by name;
			// if it is not found, the image keeps its current sprite.
			Image baseImage = GetComponent<Image>();
			if (baseImage != null)
			{
				string atlasPath = "Additional/Images/Scenes/Characters/chara_combine_UI_0";
				Singleton<ResourceManager>.Instance.GetAssetBundle(atlasPath, AssetType.SPRITESHEET, false, (UnityEngine.Object _path) => {
					var allSprite = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(atlasPath, "chara_combine_UI_0");
					if(allSprite != null) {
						Sprite frameImg = System.Array.Find(allSprite, (UnityEngine.Object item) => { 
							return (item.name == "img_base_skinequip");
						}) as Sprite;
						if(frameImg != null) {
							// 画像を読み込む
							baseImage.sprite = frameImg;
							baseImage.enabled = true;
						}
					}
				});
			}

			longPressAction = _onLongPress;

			Button iconButton = iconObject.GetComponent<Button>();
			if (_onClick == null)
			{
				clickAction = null;
			}
			else
			{
				// The click is wrapped so that it also plays the OK sound; each call with a
				// non-null handler adds one more listener to the button.
				clickAction = () =>
				{
					_onClick();
					SoundPlayer.Instance.PlayButtonOK();
				};
				iconButton.onClick.AddListener(clickAction);
			}
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		/// <param name="_equipment"></param>
		/// <param name="_chara"></param>
		/// <param name="_isOtherPlayer"></param>
		/// <param name="_scale">スケール指定　指定しない場合1倍。</param>
		public void SetUp(Equipment _equipment, Character _chara, bool _isOtherPlayer = false, EquipmentIcon.DefineParts _defparts = EquipmentIcon.DefineParts.SIMPLE_LEVEL_ICON, float _scale = 1f)
		{
			// Clearing first means the previous icon and a gray LOCK tint never carry over to the
			// new state.
			HideAllObject();

			currentViewState = GetViewState(_equipment, _chara);

			switch (currentViewState)
			{
				case ViewState.EQUIPPED: ShowEquipped(_equipment, _defparts, _scale); break;
				// When the slot belongs to another player, an empty slot switches to
				// NOR_EQUIP_OTHER before ShowNotEquip runs, which then disables the button.
				case ViewState.NOT_EQUIP: if (_isOtherPlayer) currentViewState = ViewState.NOR_EQUIP_OTHER; ShowNotEquip(); break;
				case ViewState.LOCK: ShowLock(_chara); break;
			}
		}

		/// <summary>
		/// Returns only NOT_EQUIP for null equipment or EQUIPPED otherwise; the character is not
		/// read.
		/// </summary>
		private ViewState GetViewState(Equipment _equipment, Character _chara)
		{
			if (_equipment == null)
			{
				return ViewState.NOT_EQUIP;
			}
			else
			{
				return ViewState.EQUIPPED;
			}
		}

		/// <summary>
		/// 全て非表示にする。
		/// </summary>
		private void HideAllObject()
		{
			// Resets the artwork to index 0 and the base color to white, which undoes the gray
			// that LOCK applies.
			imageChanger.Change( (int)ViewState.EQUIPPED );

			Image baseImage = GetComponent<Image>();
			if (baseImage != null)
			{
				baseImage.color = Color.white;
			}

			DestroyEquipIcon();
		}

		private void DestroyEquipIcon()
		{
			foreach (Transform treasureIcon in iconObject.transform)
			{
				Destroy(treasureIcon.gameObject);
			}
		}

		/// <summary>
		/// 装備中表示UIにする。
		/// </summary>
		private void ShowEquipped(Equipment _equipment, EquipmentIcon.DefineParts _defparts, float _scale)
		{
			ChangeView(currentViewState);

			// 装備アイコン生成
			EquipmentIcon equipmentIcon = EquipmentHelper.CreateIcon(_equipment, _defparts | EquipmentIcon.DefineParts.FAVORITE);
			equipmentIcon.gameObject.transform.SetParent(iconObject.transform, false);
			equipmentIcon.ChangeScale(_scale);
			// The icon's own click and long press are forwarded to the callbacks stored in
			// Initialize, and a long press also plays the OK sound.
			equipmentIcon.SetClickAction((icon, equipment) =>
				{
					if (clickAction != null)
					{
						clickAction();
					}
				});
			equipmentIcon.SetLongPressAction((icon, equipment) =>
			{
				if(longPressAction != null)
				{
					longPressAction(icon, equipment);
					SoundPlayer.Instance.PlayButtonOK();
				}
			});
		}

		/// <summary>
		/// 装備していない表示UIにする。
		/// </summary>
		private void ShowNotEquip()
		{
			ChangeView(currentViewState);

			// 他ユーザーのは、ここで処理を終了させる。
			if (currentViewState == ViewState.NOR_EQUIP_OTHER)
			{
				iconObject
					.GetComponent<Button>()
					.enabled = false;
			}
		}

		/// <summary>
		/// 未所持表示UIにする。
		/// </summary>
		private void ShowLock(Character _chara)
		{
			ChangeView(currentViewState);
		}

		/// <summary>
		/// 表示を変更する
		/// </summary>
		/// <param name="_viewState"></param>
		private void ChangeView(ViewState _viewState)
		{
			// Apart from the artwork index, only LOCK changes anything: it tints the base image
			// gray.
			imageChanger.Change( (int)_viewState );
			switch (_viewState)
			{
				case ViewState.LOCK:
					Image baseImage = GetComponent<Image>();
					if (baseImage != null)
					{
						baseImage.color = Color.gray;
					}
					break;
			}
		}
	}
}
