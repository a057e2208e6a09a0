/*
 * Fills a scroll area with icons of the characters that match an item, and records whether any
 * matched. The characters come from a supplied list or from a scan of every held character's orb
 * slots. Tapping an icon opens a detail popup for that character.
 */
using UnityEngine;
using System.Collections.Generic;
using Saga.Characters;

namespace Saga
{
	public class EquipmentableUIView : MonoBehaviour
	{
		private const int ORB_SLOT_COUNT = 6;

		[SerializeField]
		private Transform trnScrollObject;

		public bool isEquipmentable
		{
			get;
			private set;
		}

		/// <summary>
		/// A supplied list is sorted in place, so the caller sees the new order. isEquipmentable is
		/// false when the list is empty.
		/// </summary>
		public void Initialize(int _itemId, List<Character> _characters = null, Transform parent = null)
		{
			List<Character> targetCharacters = _characters != null ? _characters : ExploreEquipmentableCharacters(_itemId);

			targetCharacters.Sort(HorizonScrollCharacters.CharacterSort.Default);

			for (int i = 0; i < targetCharacters.Count; i++)
			{
				CharacterIcon icon = CharacterHelper.CreateIcon(targetCharacters[i], CharacterRawIcon.DefineParts.BASIC_ICON, (_chara) =>
					{
						// The popup root is tried in this order: the parent's parent, then
						// UIRoot/UIPopupRoot, then UIRoot. If none is found, the tap does nothing.
						GameObject rootObj = null;

						if (parent != null)
						{
							rootObj = parent.parent.gameObject;
						}

						if (rootObj == null)
						{
							rootObj = GameObject.Find("UIRoot/UIPopupRoot");
						}

						if (rootObj == null)
						{
							rootObj = GameObject.Find("UIRoot");
						}

						if (rootObj != null)
						{
							CharacterDetailPopup.Show(_chara, rootObj.transform);
							SoundPlayer.Instance.PlayButtonOK();
						}
					});


				icon.ChangeScale(1.4f);
				icon.gameObject.transform.SetParent(trnScrollObject, false);
			}

			isEquipmentable = (targetCharacters.Count > 0);
		}

		private List<Character> ExploreEquipmentableCharacters(int _itemId)
		{
			var equipmentableCharacters = new List<Character>();

			foreach (var chara in GameManager.Instance.charactersHolder.Gets().Values)
			{
				// The break adds a character only once. It is added on its first slot that holds
				// _itemId in any state other than EQUIPED.
				for (int j = 0; j < ORB_SLOT_COUNT; ++j)
				{
					if (chara.GetOrbId(j) == _itemId && chara.GetOrbState(j) != Character.OrbState.EQUIPED)
					{
						equipmentableCharacters.Add(chara);
						break;
					}
				}
			}

			return equipmentableCharacters;
		}
	}
}
