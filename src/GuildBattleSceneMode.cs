/*
 * Describes a guild battle screen mode as a fixed set of flags, exposed as five preset instances
 * built by a private constructor. The class does not override equality, so a mode equals a preset
 * only if it is that same instance.
 */
using System;

namespace Saga
{
	/// <summary>
	/// ギルドバトル画面のモード。どのマップを、どう見るか。
	/// </summary>
	[Serializable]
	public class GuildBattleSceneMode
	{
		/// <summary>自陣マップの閲覧</summary>
		public static readonly GuildBattleSceneMode OWM_MAP_VIEW = new GuildBattleSceneMode(true, false, false, false, false);
		/// <summary>自陣マップの編集</summary>
		public static readonly GuildBattleSceneMode OWM_MAP_EDIT = new GuildBattleSceneMode(true, true, false, false, false);
		/// <summary>対戦中の相手マップ</summary>
		public static readonly GuildBattleSceneMode RIVAL_MAP_VIEW = new GuildBattleSceneMode(false, false, true, false, false);
		/// <summary>開戦前の相手マップの偵察</summary>
		public static readonly GuildBattleSceneMode RIVAL_MAP_SCOUT = new GuildBattleSceneMode(false, false, false, true, false);
		/// <summary>終わった対戦の再生</summary>
		public static readonly GuildBattleSceneMode REPLAY_MAP_VIEW = new GuildBattleSceneMode(false, false, false, false, true);

		/// <summary>自陣マップ (閲覧・編集)</summary>
		public bool IsEditMap { get; private set; }
		/// <summary>自陣マップを編集できる</summary>
		public bool IsMapEditable { get; private set; }
		/// <summary>対戦中</summary>
		public bool IsInProgressBattle { get; private set; }
		public bool IsScout { get; private set; }
		public bool IsReplay { get; private set; }
		/// <summary>相手のマップ</summary>
		public bool IsAttackMap { get { return !IsEditMap; } }

		/// <summary>
		/// Arguments follow the order of the properties: edit map, editable, in progress, scout,
		/// replay. OWM_MAP_EDIT is the one preset with two of them true.
		/// </summary>
		private GuildBattleSceneMode(bool _isEditMap, bool _isMapEditable, bool _isInProgressBattle, bool _isScout, bool _isReplay)
		{
			IsEditMap = _isEditMap;
			IsMapEditable = _isMapEditable;
			IsInProgressBattle = _isInProgressBattle;
			IsScout = _isScout;
			IsReplay = _isReplay;
		}
	}
}
