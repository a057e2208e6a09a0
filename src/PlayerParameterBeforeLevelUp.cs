/*
 * Copies a player's level, stamina, stamina cap, follow limit and equipment cap into a separate
 * object. The stamina copied is the player's stamina plus the given offset, so 40 plus 5 gives 45.
 * The parameterless constructor leaves every value at 0.
 */
namespace Saga
{
	public class PlayerParameterBeforeLevelUp
	{
		public int level { get; protected set; }
		public int stamina { get; private set; }
		public int staminaMax { get; private set; }
		public int followLimit { get; private set; }
		public int equipmentMax { get; private set; }

		public PlayerParameterBeforeLevelUp(){}
		public PlayerParameterBeforeLevelUp(Player _player, int _offsetStamina)
		{
			level = _player.level;
			stamina = _player.stamina + _offsetStamina;
			staminaMax = _player.staminaMax;
			followLimit = _player.followLimit;
			equipmentMax = _player.equipmentMax;
		}
	}
}
