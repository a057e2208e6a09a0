/*
 * Holds an orb's stat values, which are filled from a server dictionary and exported back as a map
 * from name to value.
 */
using System.Collections.Generic;

namespace Saga
{
	public class OrbDetail
	{
		public int necessityLevel { get; private set; }
		public int hp { get; private set; }
		public int physicalAttack { get; private set; }
		public int magicAttack { get; private set; }
		public int physicalDefense { get; private set; }
		public int magicDefense { get; private set; }
		public int physicalCritical { get; private set; }
		public int agility { get; private set; }
		public int hit { get; private set; }
		public int dodge { get; private set; }
		public int heavy { get; private set; }

		public OrbDetail()
		{
		}

		/// <summary>
		/// Only keys that are present overwrite, so repeated calls merge their payloads. Returning
		/// this allows a new instance to be created and filled in one expression.
		/// </summary>
		public OrbDetail UpdateDetail(Dictionary<string, object> _data)
		{
			if (_data.ContainsKey("hp"))
			{
				this.hp = _data["hp"].ToInt();
			}

			if (_data.ContainsKey("physical_attack"))
			{
				this.physicalAttack = _data["physical_attack"].ToInt();
			}

			if (_data.ContainsKey("magic_attack"))
			{
				this.magicAttack = _data["magic_attack"].ToInt();
			}

			if (_data.ContainsKey("physical_defense"))
			{
				this.physicalDefense = _data["physical_defense"].ToInt();
			}

			if (_data.ContainsKey("magic_defense"))
			{
				this.magicDefense = _data["magic_defense"].ToInt();
			}

			if (_data.ContainsKey("physical_critical"))
			{
				this.physicalCritical= _data["physical_critical"].ToInt();
			}

			if (_data.ContainsKey("agility"))
			{
				this.agility = _data["agility"].ToInt();
			}

			if (_data.ContainsKey("hit"))
			{
				this.hit = _data["hit"].ToInt();
			}

			if (_data.ContainsKey("dodge"))
			{
				this.dodge = _data["dodge"].ToInt();
			}

			if (_data.ContainsKey("heavy"))
			{
				this.heavy = _data["heavy"].ToInt();
			}

			if (_data.ContainsKey("necessity_level"))
			{
				this.necessityLevel = _data["necessity_level"].ToInt();
			}

			return this;
		}

		/// <summary>
		/// Leaves out every stat that is 0, and always leaves out physical critical, heavy and
		/// necessity level. Several output names differ from the input keys: magic_attack is read
		/// but magical_attack is written, and defense becomes defence. The result therefore does
		/// not round-trip through UpdateDetail.
		/// </summary>
		public Dictionary<string, int> GetsParameterKeyValue()
		{
			Dictionary<string, int> data = new Dictionary<string, int>();
			if (hp != 0)					{ data.Add("hp", hp); }
			if (physicalAttack != 0)		{ data.Add("physical_attack", physicalAttack); }
			if (magicAttack != 0)			{ data.Add("magical_attack", magicAttack); }
			if (physicalDefense != 0)		{ data.Add("physical_defence", physicalDefense); }
			if (magicDefense != 0)			{ data.Add("magical_defence", magicDefense); }
			if (agility != 0)				{ data.Add("agility", agility); }
			if (dodge != 0)					{ data.Add("dodge", dodge); }
			if (hit != 0)					{ data.Add("hit", hit); }
			return data;
		}
	}
}
