using System;
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// One choice of a select ticket: the detail id the server names it by, and the character
	/// (content type 4) or equipment (content type 8) it gives.
	/// </summary>
	[Serializable]
	public class SelectTicketItemData
	{
		private const int CONTENT_TYPE_CHARACTER = 4;
		private const int CONTENT_TYPE_EQUIPMENT = 8;

		public int detailId;
		public int contentType;
		public int contentId;

		public Character character { get; private set; }
		public Equipment equipment { get; private set; }

		/// <summary>
		/// The character is built from the entry's content id with its star and level when given,
		/// the equipment from the entry's fields (star, level, type, restrictions).
		/// </summary>
		public SelectTicketItemData(Dictionary<string, object> _data)
		{
			detailId = _data.GetKeyValue("detail_id", null).ToInt();
			contentType = _data.GetKeyValue("content_type", null).ToInt();
			contentId = _data.GetKeyValue("content_id", null).ToInt();

			if (contentType == CONTENT_TYPE_CHARACTER)
			{
				Dictionary<string, object> parameters = new Dictionary<string, object>() { { "character_id", contentId } };
				CopyIfPresent(_data, parameters, "star");
				CopyIfPresent(_data, parameters, "level");
				character = Character.Create(parameters);
			}
			else if (contentType == CONTENT_TYPE_EQUIPMENT)
			{
				// Equipment reads its restriction lists unchecked, so it takes the entry's fields whole.
				Dictionary<string, object> parameters = new Dictionary<string, object>(_data);
				parameters["equipment_id"] = contentId;
				equipment = Equipment.Create(parameters);
			}
		}

		private static void CopyIfPresent(Dictionary<string, object> _from, Dictionary<string, object> _to, string _key)
		{
			if (_from.ContainsKey(_key))
			{
				_to[_key] = _from[_key];
			}
		}
	}
}
