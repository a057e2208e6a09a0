/*
 * Holds one raid battle's rewards (experience, mana and items), set only through the constructor.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace Saga
{
	public class RaidResult
	{
		public int exp { get; private set; }
		public int mana { get; private set; }
		public List<Item> items { get; private set; }

		public RaidResult(int _exp, int _mana, List<Item> _items)
		{
			exp = _exp;
			mana = _mana;
			items = _items;
		}
	}
}
