/*
 * Skill tooltip: Show moves it to the given x, opens it, and fills the name and detail text from
 * the skills table. IsOpen reflects whether it is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class SkillDetails : MonoBehaviour
	{
		Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
		public Text title;
		public Text comment;
		public Image icon;

		private int currentId;

		public bool IsOpen
		{
			get { return gameObject.activeSelf; }
		}

		public void Show(int _id, Vector3 _pos)
		{
			transform.position = new Vector3(_pos.x, transform.position.y);
			gameObject.SetActive(true);

			title.text = I18n.Instance.t("skill_name_" + _id, "skills");
			comment.text = I18n.Instance.t("skill_detail_" + _id, "skills");

			// The texts are refreshed on every call, but the icon is reloaded only when the id
			// differs from the last one shown.
			if (currentId == _id)
				return;

			Skill.GetSkillIconSprite(icon, _id, null);

			currentId = _id;
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}
		
		public void OnDestroy()
		{
			sprites.Clear();
		}
	}
}
