/*
 * Describes what sits on a cell (a player, a wall or a king), its total hp, and whether it changed
 * since it was last shown. Server dictionaries are applied as partial updates. A change in hp or a
 * non-NONE effect sets hasChanged, which stays set until ConsumeEffect clears it along with the
 * effect type. Two more constructors build player or wall entries locally for map editing, without
 * a dictionary.
 */
using System.Collections.Generic;

namespace Saga
{
	/// <summary>
	/// マスに置かれたオブジェクト (プレイヤー・壁・キング) と、その耐久値。
	/// </summary>
	public class GuildBattleMapObjectData
	{
		/// <summary>配置されたプレイヤー</summary>
		public class PlayerData
		{
			private OtherPlayer otherPlayer;

			/// <summary>
			/// These read through the wrapped player, so a null OtherPlayer makes them throw.
			/// </summary>
			public int playerId { get { return otherPlayer.playerId; } }
			public string name { get { return otherPlayer.name; } }
			public int iconId { get { return otherPlayer.iconId; } }
			public int level { get { return otherPlayer.level; } }
			public GuildConst.ROLE role { get; private set; }

			public PlayerData(Dictionary<string, object> _data)
			{
				otherPlayer = new OtherPlayer(_data);
				role = (GuildConst.ROLE)_data.GetKeyValue("role", null).ToInt();
			}

			public PlayerData(OtherPlayer _otherPlayer, GuildConst.ROLE _role)
			{
				otherPlayer = _otherPlayer;
				role = _role;
			}

			public OtherPlayer GetOtherPlayer()
			{
				return otherPlayer;
			}
		}

		/// <summary>配置された壁</summary>
		public class WallData
		{
			public int wallId { get; private set; }
			public int category { get; private set; }

			public WallData(int _wallId, int _category)
			{
				wallId = _wallId;
				category = _category;
			}

			public WallData(Dictionary<string, object> _data)
				: this(_data.GetKeyValue("wall_id", null).ToInt(), _data.GetKeyValue("category", null).ToInt())
			{
			}
		}

		/// <summary>キング</summary>
		public class KingData
		{
			public int kingId { get; private set; }
			/// <summary>キングの段階 (見た目が変わる)</summary>
			public int step { get; private set; }

			public KingData(Dictionary<string, object> _data)
			{
				kingId = _data.GetKeyValue("king_id", null).ToInt();
				step = _data.GetKeyValue("step", null).ToInt();
			}
		}

		public int cellId { get; private set; }
		public GuildBattleConst.ObjectType objectType { get; private set; }
		/// <summary>プレイヤーならプレイヤーID、壁なら壁ID、キングならキングID</summary>
		public int objectId { get; private set; }
		public int hpTotal { get; private set; }
		public int hpMaxTotal { get; private set; }
		public PlayerData player { get; private set; }
		public WallData wall { get; private set; }
		public KingData king { get; private set; }
		/// <summary>最後に表示してから変化したか</summary>
		public bool hasChanged { get; private set; }
		/// <summary>変化の原因 (攻撃演出の種類)</summary>
		public GuildBattleConst.ObjectEffectType effectType { get; private set; }

		public GuildBattleMapObjectData(Dictionary<string, object> _data)
		{
			UpdateData(_data);
			// 読み込んだ直後の状態は演出しない
			ConsumeEffect();
		}

		/// <summary>編集で壁を置くとき</summary>
		public GuildBattleMapObjectData(int _cellId, WallData _wall, int _hpMax)
		{
			cellId = _cellId;
			objectType = GuildBattleConst.ObjectType.Wall;
			objectId = _wall.wallId;
			wall = _wall;
			hpTotal = _hpMax;
			// A newly placed wall starts at full hp, with hasChanged false and effectType left at
			// its default.
			hpMaxTotal = _hpMax;
		}

		/// <summary>編集でメンバーを置くとき</summary>
		public GuildBattleMapObjectData(int _cellId, PlayerData _player)
		{
			cellId = _cellId;
			objectType = GuildBattleConst.ObjectType.Player;
			objectId = _player.playerId;
			// Player entries built here carry no hp, so both totals stay 0.
			player = _player;
		}

		/// <summary>
		/// 渡された項目だけ書き換える。耐久値か演出の種類が届いたら変化ありとする。
		/// </summary>
		public void UpdateData(Dictionary<string, object> _data)
		{
			if (_data.ContainsKey("cell_id"))
				cellId = _data["cell_id"].ToInt();
			if (_data.ContainsKey("object_type"))
				objectType = (GuildBattleConst.ObjectType)_data["object_type"].ToInt();
			if (_data.ContainsKey("object_id"))
				objectId = _data["object_id"].ToInt();
			if (_data.ContainsKey("hp_max_total"))
				hpMaxTotal = _data["hp_max_total"].ToInt();
			if (_data.ContainsKey("hp_total"))
			{
				var hp = _data["hp_total"].ToInt();
				// Compares with the old value before overwriting it. Hp 100 followed by 80 marks a
				// change; a later 80 adds nothing but does not clear the earlier change.
				hasChanged = hasChanged || hp != hpTotal;
				hpTotal = hp;
			}
			if (_data.ContainsKey("effect_type"))
			{
				effectType = (GuildBattleConst.ObjectEffectType)_data["effect_type"].ToInt();
				// The OR keeps any pending change: a NONE effect never resets hasChanged, it only
				// replaces effectType.
				hasChanged = hasChanged || effectType != GuildBattleConst.ObjectEffectType.NONE;
			}
			if (_data.ContainsKey("player_info"))
				player = new PlayerData((Dictionary<string, object>)_data["player_info"]);
			if (_data.ContainsKey("wall_info"))
				wall = new WallData((Dictionary<string, object>)_data["wall_info"]);
			if (_data.ContainsKey("king_info"))
				king = new KingData((Dictionary<string, object>)_data["king_info"]);
		}

		/// <summary>演出を再生したので変化なしに戻す</summary>
		public void ConsumeEffect()
		{
			hasChanged = false;
			effectType = GuildBattleConst.ObjectEffectType.NONE;
		}
	}
}
