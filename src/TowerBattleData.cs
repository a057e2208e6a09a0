/*
 * Plain data holder pairing a floor number with an integer type value.
 */
namespace Saga
{
	/// <summary>
	/// 次回の戦闘情報
	/// </summary>
	public class TowerBattleData {
		public int floorNo;
		public int type;

		public TowerBattleData() {
		}
	}
}
