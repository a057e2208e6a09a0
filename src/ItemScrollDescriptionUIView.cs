/*
 * Sets the I18nText description of a scroll-list cell. Omitting the argument clears it to an empty
 * string.
 */
using UnityEngine;
using UnityEngine.UI;

using Saga;

namespace Saga
{
    /// <summary>
    /// アイテムのスクロールリスト内のアイテム
    /// </summary>
    public class ItemScrollDescriptionUIView : MonoBehaviour
    {
		[SerializeField]
		protected I18nText descriptionText;

		public void SetText(string description = "")
		{
			descriptionText.text = description;
		}
	}

}
