using System;
using System.Collections.Generic;
using UnityEngine;
namespace Saga
{
	public class PreviewBattleModel : BattleModel
	{
		private Actor targetActor;
		public Actor TargetActor
		{
			get
			{
				// The first read builds a dummy with default arguments, so callers get an actor
				// without calling InitTarget first.
				if (this.targetActor == null)
				{
					this.InitTarget(103001, 1, 0);
				}
				return this.targetActor;
			}
		}
		public void InitTarget(int _characterId, int _star, int _skinEquipmentId)
		{
			CharacterBaseModel characterBaseModel = null;
			CharacterBaseView characterBaseView = null;
			if (this.targetActor != null)
			{
				characterBaseView = (this.targetActor.view as CharacterBaseView);
				string attackEffectPath = characterBaseView.GetAttackEffectPath();
				GameObject gameObject = Singleton<EffectManager>.Instance.Get(attackEffectPath);
				if (gameObject != null)
				{
					Singleton<EffectManager>.Instance.Release(gameObject);
				}
				characterBaseView.gameObject.SetActive(true);
				UnityEngine.Object.Destroy(characterBaseView.gameObject);
				this.RemoveActor(this.targetActor);
				this.RemoveActorUpdate();
				this.targetActor = null;
				// Clearing here keeps the enemy party from holding the actor that was just removed
				// and destroyed.
				this.partyManager.enemyParty.Clear();
			}
			int star = _star;
			// Only an input of 2 is remapped, to 5. Any other value passes through unchanged, so 1
			// stays 1 and 3 stays 3.
			if (star == 2)
			{
				star = 5;
			}
			// A skin sequence id of 1 is sent only when a skin id is given. A skin id of 0 sends 0
			// for both skin fields.
			long skinSequenceId = 1L;
			Character character = new Character();
			// The stats are hp 100000, both defenses 10000 and both attacks 1, so the dummy deals
			// little damage and takes hits for a long time.
			character.Initialize(new Dictionary<string, object>
			{
				{
					"character_id",
					_characterId
				},
				{
					"star",
					star
				},
				{
					"base_parameters",
					new Dictionary<string, object>
					{
						{
							"hp",
							100000
						},
						{
							"physical_attack",
							1
						},
						{
							"physical_defense",
							10000
						},
						{
							"magic_attack",
							1
						},
						{
							"magic_defense",
							10000
						}
					}
				},
				{
					"init_star",
					1
				},
				{
					"equipped_sequence_ids",
					new Dictionary<string, object>
					{
						{
							"1",
							new List<object>()
						},
						{
							"2",
							new List<object>()
						}
					}
				},
				{
					"skin_equipped_sequence_id",
					(_skinEquipmentId != 0) ? skinSequenceId : 0L
				},
				{
					"skin_equipped_id",
					_skinEquipmentId
				}
			}, new CharacterEquipmentDisposable(), null);
			this.targetActor = Actor.CreateCharacterBase("2", character, false);
			characterBaseModel = (this.targetActor.model as CharacterBaseModel);
			characterBaseView = (this.targetActor.view as CharacterBaseView);
			// The dummy stands at x = 5 and looks toward x = -5, which faces it across the origin.
			characterBaseView.NotifyLookAt(new Vector3(-5f, 0f, 0f));
			characterBaseModel.SetPosition(5f, 0f, 0f);
			this.AddActor(this.targetActor);
			this.partyManager.enemyParty.Add(this.targetActor);
			characterBaseModel.SetPartyType(CharacterConst.PartyType.ENEMY);
		}
		/// <summary>
		/// Sort and count are ignored, and the result is always a one-element list. ENEMY gives the
		/// dummy, and any other party type gives the first player party member.
		/// </summary>
		public override List<Actor> GetTargets(string _actorId, CharacterConst.PartyType _type, BattleConst.TargetSort _sortType = BattleConst.TargetSort.SORT_ASC, BattleConst.TargetCount _count = BattleConst.TargetCount.MAX_1)
		{
			if (_type == CharacterConst.PartyType.ENEMY)
			{
				return new List<Actor>
				{
					this.TargetActor
				};
			}
			return new List<Actor>
			{
				this.partyManager.playerParty[0]
			};
		}
		public override Actor GetNearTarget(string _actorId, CharacterConst.PartyType _type)
		{
			if (_type == CharacterConst.PartyType.ENEMY)
			{
				return this.TargetActor;
			}
			return this.partyManager.playerParty[0];
		}
	}
}
