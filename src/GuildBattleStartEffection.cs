/*
 * Battle start effect that fills both guild flags and then plays the shared animation, created
 * through UIEffectionBase from its prefab path.
 */
using System;
using UnityEngine;

namespace Saga
{
	public class GuildBattleStartEffection : UIEffectionBase
	{
		[SerializeField] private GuildFlag ownGuildFlag;
		[SerializeField] private GuildFlag rivalGuildFlag;

		public static void Show(Transform _root, Action<GuildBattleStartEffection> _callback)
		{
			UIEffectionBase.Create("Additional/GuildBattle/Effection/StartEffection", _root, _callback);
		}

		public void Play(GuildData _ownGuild, GuildData _rivalGuild)
		{
			ownGuildFlag.Initialize(_ownGuild);
			rivalGuildFlag.Initialize(_rivalGuild);

			PlayAnimation();
		}
	}
}
