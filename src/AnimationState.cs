namespace Saga
{
	/// <summary>
	/// The character animator's "state" values. They are the CharacterConst.CharacterState numbers
	/// of the motions, which the animator's state behaviours also set (RUN loops as MOVE_LOOP 6).
	/// </summary>
	public enum AnimationState
	{
		WAIT = (int)CharacterConst.CharacterState.IDLE,
		DAMAGE = (int)CharacterConst.CharacterState.DAMAGE,
		RUN = (int)CharacterConst.CharacterState.MOVE,
		ATTACK_SLASH = (int)CharacterConst.CharacterState.ATTACK,
		ATTACK_AUTO_01 = (int)CharacterConst.CharacterState.AUTO_01,
		ATTACK_AUTO_02 = (int)CharacterConst.CharacterState.AUTO_02,
		ATTACK_SKILL_START = (int)CharacterConst.CharacterState.SKILL,
		ATTACK_SKILL_END = (int)CharacterConst.CharacterState.SKILL_LOOP_END,
		DAMAGE_HEAVY = (int)CharacterConst.CharacterState.DAMAGE_HEAVY,
		ATTACK_BURST = (int)CharacterConst.CharacterState.BURST,
		WIN = (int)CharacterConst.CharacterState.WIN,
	}
}
