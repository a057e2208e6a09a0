/*
 * Nested helper types for Character: an equipment-source interface that resolves sequence ids and
 * supplies auto and passive skills, a ratio holder for boss steps, a factory that constructs any
 * Character subtype and runs Initialize on it, and the per-slot orb record filled by
 * UpdateParameters.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

namespace Saga
{
	public partial class Character
	{
		public interface ICharacterEquipment {
			void UpdateParameter( Dictionary<int, List<int>> _equippedSequenceIds, int _maxCycle, Dictionary<string, object> _parameters );
			Equipment GetBySequenceId( int _sequenceId );
			List<Equipment> GetsBySequenceId( List<int> _sequenceIds);

			Skill GetAutoSkill ( int _slotIndex );
			List<Skill> GetsAutoSkill ( );
			Skill GetPassiveSkill ( int _slotIndex );
			List<Skill> GetsPassiveSkill ( );
		}

		public class BossStepInfo {
			public int ratio { get; private set; }
			public BossStepInfo(int _ratio) { ratio = _ratio; }
		}

		/// <summary>
		/// Both Character.Create overloads go through here, so Initialize runs before the instance
		/// is returned.
		/// </summary>
		protected class InstanceFactory<T>  where T : Character, new() {
			public static T Create(Dictionary<string, object> _data, ICharacterEquipment _disposable, Dictionary<string, object> _alias = null ) {
				var vo = new T();
				vo.Initialize(_data, _disposable, _alias);
				return vo;
			}
		}

		public class Orb {
			public int        orbId { get; protected set; }
			public OrbState orbState { get; protected set; }

			public Orb(){}

			public void UpdateParameters(int _id, OrbState _state) {
				this.orbId = _id;
				this.orbState = _state;
			}
		}
	}
}
