/*
 * Fills one slot entry with a character's icon and slot number; SetIcon returns false and creates
 * nothing when its serialized references are missing or the character id is not in the characters
 * holder.
 */
using UnityEngine;
using UnityEngine.UI;

using Saga;

namespace Saga
{
    public class EquippedCharacterIconUIView : MonoBehaviour
    {
        [SerializeField] StyledText slotNum;
        [SerializeField] Transform iconEmitter;

        public bool SetIcon(int _slotNum, int _characterId, float _scale = 1.0f)
        {
            if (slotNum == null || iconEmitter == null)
            {
                return false;
            }

            Character chara = GameManager.Instance.charactersHolder.Get(_characterId);
            if (chara == null)
            {
                return false;
            }

            var icon = CharacterHelper.CreateIcon(chara, CharacterRawIcon.DefineParts.BASIC_ICON);
            icon.gameObject.transform.SetParent(iconEmitter, false);
            // Only x and y take the scale; z stays 1.
            transform.localScale = new Vector3(_scale, _scale, 1.0f);
            slotNum.text = _slotNum.ToString();

            return true;
        }

    }
}
