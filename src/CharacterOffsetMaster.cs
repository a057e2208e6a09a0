using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// キャラクターオフセットマスター: per-character positions and scales of the standing image and
	/// 3D model on each screen.
	/// </summary>
	public class CharacterOffsetMaster : MasterBase<CharacterOffsetMasterData>
	{
		public CharacterOffsetMaster() : base("character_offset_master") {}

		protected override CharacterOffsetMasterData Parse(JSONNode _node)
		{
			CharacterOffsetMasterData data = new CharacterOffsetMasterData();
			data.characterOffsets = ParseList(_node["characterOffsets"], n => new CharacterOffset() {
				characterId = n["characterId"].AsInt,
				HomeSceneImageOffset = n["HomeSceneImageOffset"].AsFloat,
				GachaSceneImageOffset = n["GachaSceneImageOffset"].AsFloat,
				CharacterQuestImageOffset = n["CharacterQuestImageOffset"].AsFloat,
				LevelUpCharacterImageOffset = n["LevelUpCharacterImageOffset"].AsFloat,
				eventTopImageOffset = n["eventTopImageOffset"].AsFloat,
				guildBattleVictoryImageOffset = new Vector2(n["guildBattleVictoryImageOffset"]["x"].AsFloat, n["guildBattleVictoryImageOffset"]["y"].AsFloat),
				CharactersModelScale = n["CharactersModelScale"].AsFloat,
				CharacterDetailModelScale = n["CharacterDetailModelScale"].AsFloat,
				EffectionModelScale = n["EffectionModelScale"].AsFloat,
				GachaModelScale = n["GachaModelScale"].AsFloat,
				homeWait = n["homeWait"].AsInt,
				gachaAnimationState = (CharacterConst.CharacterState)n["gachaAnimationState"].AsInt,
				disableCharacterAnimationStates = ParseList(n["disableCharacterAnimationStates"], s => s.AsInt),
			});
			return data;
		}
	}

	public class CharacterOffsetMasterData
	{
		public List<CharacterOffset> characterOffsets = new List<CharacterOffset>();

		/// <summary>
		/// Null when the character has no row; callers that allow that fall back to their defaults.
		/// </summary>
		public CharacterOffset GetCharacterOffset(int _characterId)
		{
			return characterOffsets.Find(x => x.characterId == _characterId);
		}
	}

	public class CharacterOffset
	{
		public int characterId;

		// 立ち絵のY方向オフセット
		public float HomeSceneImageOffset;
		public float GachaSceneImageOffset;
		public float CharacterQuestImageOffset;
		public float LevelUpCharacterImageOffset;
		public float eventTopImageOffset;
		public Vector2 guildBattleVictoryImageOffset;

		// 3Dモデルの表示スケール
		public float CharactersModelScale;
		public float CharacterDetailModelScale;
		public float EffectionModelScale;
		public float GachaModelScale;

		/// <summary>1 when the model plays its home wait motion.</summary>
		public int homeWait;
		/// <summary>Motion played after the gacha effect.</summary>
		public CharacterConst.CharacterState gachaAnimationState;
		/// <summary>CharacterConst.CharacterState values this model does not play.</summary>
		public List<int> disableCharacterAnimationStates = new List<int>();
	}
}
