/*
 * Builds a guild emblem icon by loading and instantiating the GuildIcon prefab, then initializing
 * it with an equipment id and a skill id, given directly or taken from a GuildData or an
 * OtherPlayer. Returns null if the prefab has no GuildIcon component.
 */
using SimpleJSON;
using UnityEngine;

namespace Saga
{
	/// <summary>エンブレムアイコンの生成に必要なモノを付けたProvider</summary>
	public static class GuildHelper
	{
		public static GuildIcon CreateIcon(int? _equipmentId, int? _skillId)
		{
			var pref = Resources.Load<GameObject>("UI/Common/GuildIcon");
			var obj = GameObject.Instantiate<GameObject>(pref);
			var icon = obj.GetComponent<GuildIcon>();

			if (icon == null)
			{
				return null;
			}
			icon.Initialize(_equipmentId, _skillId);

			return icon;
		}

		public static GuildIcon CreateIcon(GuildData _data)
		{
			return CreateIcon(_data.emblemEquipmentId, _data.emblemSkillId);
		}

		public static GuildIcon CreateIcon(OtherPlayer _data)
		{
			return CreateIcon(_data.guildEmblemEquipmentId, _data.guildEmblemSkillId);
		}
	}
}
