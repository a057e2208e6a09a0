/*
 * Plain holder for per-character battle values; every field starts at -1.
 */
namespace Saga {

public class BattleCharacterStatus
{
	public int currentHp = -1;
	public float skillPoint = -1.0f;
	public float initSkillPoint = -1.0f;
	public int index = -1;
}
}
