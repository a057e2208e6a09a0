/*
 * Shows one guild emblem slot and reports taps on it through a delegate. The slot shows an
 * equipment icon, a skill icon or a default guild icon. Initialize stores the ids and loads the
 * frame sprites only on its first call. It then takes one branch: equipment id first, skill id
 * second, the default otherwise. Each branch makes its image visible only in a callback that runs
 * once the assets are ready. EnableEquipment swaps the visible image and frame between the
 * equipment pair and the skill pair. The pointer handlers shrink the slot while it is pressed and
 * call the delegate on a release without a drag; while no delegate is set, the press state never
 * changes, so no click is sent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Saga
{
	public class GuildIcon : MonoBehaviour,
		IPointerDownHandler,
		IPointerUpHandler,
		IPointerExitHandler
	{

		#region Member Variables

		public delegate void NotifyClickedIcon(GuildIcon _icon);

		//----------------------------
		//	Inspector Setting
		//----------------------------
		[SerializeField] protected Image imageEquipmentFrame;
		[SerializeField] protected Image imageSkillFrame;
		[SerializeField] protected Image imageEquipment;
		[SerializeField] protected Image imageSkill;
		[SerializeField] protected GameObject goFrameEquip;
		[SerializeField] protected GameObject goFrameSkill;
		[SerializeField] protected GameObject goCheck;

		//----------------------------
		//	Private Member
		//----------------------------
		private bool isPressed;
		/// <summary>
		/// Multiplied per component into defaultScale. With the default scale of one, a pressed
		/// icon is 0.95 on x and y, and z is unchanged.
		/// </summary>
		private static readonly Vector3 pressedScale = new Vector3(0.95f, 0.95f, 1.00f);
		private Vector3 defaultScale = Vector3.one;

		// for not load again
		private bool loadedAssetImage = false;

		//----------------------------------------------------------------
		//	Properties
		//----------------------------------------------------------------
		public int? equipmentId{ get; private set; }
		public int? skillId{ get; private set; }

		/// <summary>
		/// Receives this icon when a tap completes; only subclasses can read it back.
		/// </summary>
		public NotifyClickedIcon notifyClickedIcon{protected get; set; }

		#endregion Member Variables

		#region Public Methods

		/// <summary>
		/// Initialize the specified _equipmentId and _skillId.
		/// </summary>
		/// <param name="_equipmentId">Equipment identifier.</param>
		/// <param name="_skillId">Skill identifier.</param>
		public void Initialize(int? _equipmentId = null, int? _skillId = null)
		{
			this.equipmentId = _equipmentId;
			this.skillId = _skillId;

			this.SetCheck (false);

			// loadedAction collects the icon setters that must wait for a bundle load. pathes
			// holds each bundle path that is not yet loaded, once per path.
			System.Action loadedAction = null;
			Dictionary<string, AssetType> pathes = new Dictionary<string, AssetType> ();

			// Frames load once per component, so later calls keep the frame sprites already set.
			if (!this.loadedAssetImage) {

				// assign frame
				this.imageSkillFrame.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
				// Both frames stay fully transparent until the spritesheet callback assigns their
				// sprites and sets alpha back to one.
				this.imageEquipmentFrame.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);

				string framePath = ResourceManager.GetGuildAssetPath ();
				ResourceManager.Instance.GetAssetBundle (framePath, AssetType.SPRITESHEET, true,
					(_pathes) => {
						// The callback can run after the component is destroyed; Unity's
						// overloaded == treats a destroyed object as null, so this stops any
						// access to its images.
						if (this == null || this.gameObject == null) {// if scene-changed then return
							return;
						}

						this.imageSkillFrame.sprite = ResourceManager.Instance.FetchGuildSprite ("icon_guild_frame_skill");
						this.imageEquipmentFrame.sprite = ResourceManager.Instance.FetchGuildSprite ("icon_guild_frame_equip");

						this.imageSkillFrame.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
						this.imageEquipmentFrame.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
					});

				// Set before the load completes, so a second Initialize during loading does not
				// request the frames again.
				this.loadedAssetImage = true;
			}

			// assign icon
			this.imageEquipment.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
			// Both icons are hidden on every call because each branch reveals at most one of them.
			this.imageSkill.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);

			// Equipment wins over skill, and both null and zero count as no id. Example:
			// equipmentId 0 with skillId 5 takes the skill branch.
			if (this.equipmentId.HasValue && this.equipmentId != 0) {

				int equipId = this.equipmentId.ToInt ();

				// An id that is not judged EQUIP leaves both icons transparent, with no fallback
				// to the default icon.
				if (ResourceManager.JudgeItemCategory (equipId) == ResourceManager.ITEM_RES_CATEGORY.EQUIP) {

					// load item icon
					string itemPath = ResourceManager.GetItemAssetPath (equipId);
					if (itemPath != null) {
						// A bundle that is already loaded is applied at once, with no callback.
						if (ResourceManager.Instance.GetLoadingState (itemPath) == Frog.AssetBundles.AssetBundleManager.LoadingState.LOADED) {
							// for loaded
							SetEquipmentIcon (equipId);
						} else {
							// for not loaded
							if (!pathes.ContainsKey (itemPath)) {
								pathes.Add (itemPath, AssetType.SPRITESHEET);
							}

							loadedAction += SetEquipmentIconAction (equipId);
						}
					}
				}
					
				// All pending paths go out in one request, and the collected setters run together
				// when it completes.
				if (0 < pathes.Count) {	
					ResourceManager.Instance.GetAssetBundle (pathes, false,
						(_pathes) => {
							if (this != null && this.gameObject != null && loadedAction != null) {
								loadedAction (); // set icon
							}
						});
				}

			} else if (this.skillId.HasValue && this.skillId != 0) {

				int skillId = this.skillId.ToInt ();
				// The sprite is loaded into imageSkill, and the callback reveals it and switches
				// the visible pair to the skill side.
				Skill.GetSkillIconSprite (this.imageSkill, skillId,
					() => {
						if (this == null || this.gameObject == null) {// if scene-changed then return
							return;
						}

						this.imageSkill.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
						this.imageSkill.gameObject.SetActive (true);
						this.EnableEquipment (false);
					});

			} else {

				// The default icon comes from the guild spritesheet and is drawn on the equipment
				// image.
				string iconPath = ResourceManager.GetGuildAssetPath ();
				ResourceManager.Instance.GetAssetBundle (iconPath, AssetType.SPRITESHEET, false,
					(_pathes) => {
						if (this == null || this.gameObject == null) {// if scene-changed then return
							return;
						}

						this.imageEquipment.sprite = ResourceManager.Instance.FetchGuildSprite ("icon_guild_default");
						this.imageEquipment.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
						this.EnableEquipment (true);
					});
			}
		}

		public void SetCheck(bool _bool)
		{
			if (this.goCheck != null) {
				this.goCheck.SetActive (_bool);
			}
		}

		/// <summary>
		/// Captures the id in a closure so that it can be combined into the multicast loadedAction.
		/// </summary>
		private System.Action SetEquipmentIconAction(int _id) {
			return () => this.SetEquipmentIcon (_id);
		}

		/// <summary>
		/// Reveals the item icon at 0.9 scale and switches to the equipment pair; it does nothing
		/// if imageEquipment is null.
		/// </summary>
		private void SetEquipmentIcon(int _id){
			if (this.imageEquipment != null) {
				// set icon
				this.imageEquipment.sprite = ResourceManager.Instance.FetchItemIcon (_id);
				this.imageEquipment.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);

				// adjust icon-size
				this.imageEquipment.transform.localScale = new Vector2(0.9f, 0.9f);

				this.EnableEquipment (true);
			}
		}

		private void EnableEquipment(bool _bool)
		{
			// true shows the equipment image and frame and hides the skill ones; false does the
			// reverse.
			this.imageEquipment.gameObject.SetActive (_bool);
			this.imageSkill.gameObject.SetActive (!_bool);

			this.goFrameEquip.SetActive (_bool);
			this.goFrameSkill.SetActive (!_bool);
		}

		#endregion Public Methods

		#region Acquisition event

		public void OnPointerDown(PointerEventData eventData)
		{
			this.ChangePressedState(true);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// isPressed is true only if the press started here and no exit cancelled it, so a
			// release after leaving the icon does not click.
			if (this.isPressed)
			{
				if (!eventData.dragging)
				{
					this.CallClicked();
				}
			}
			this.ChangePressedState(false);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			this.ChangePressedState(false);
		}

		/// <summary>
		/// Change pressed state.
		/// </summary>
		/// <param name="_isPressed">If set to <c>true</c> is pressed.</param>
		private void ChangePressedState(bool _isPressed)
		{
			// Skip if callback is not set
			if (this.notifyClickedIcon == null)
			{
				return;
			}

			// Scale is always derived from defaultScale rather than the current scale, so repeated
			// presses cannot shrink the icon further.
			if (_isPressed != this.isPressed)
			{
				if (_isPressed)
				{
					Vector3 scale = this.defaultScale;
					scale.Scale(pressedScale);
					this.gameObject.transform.localScale = scale;
				}
				else
				{
					this.gameObject.transform.localScale = this.defaultScale;
				}
				this.isPressed = _isPressed;
			}
		}

		/// <summary>
		/// Calls the clicked.
		/// </summary>
		private void CallClicked()
		{
			if (this.notifyClickedIcon != null)
			{
				this.notifyClickedIcon (this);
			}
		}
		#endregion Acquisition event

	}

}
