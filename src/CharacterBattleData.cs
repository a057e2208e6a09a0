/*
 * Holds a character's battle HP and action values as SafeInt fields, assigned from plain ints.
 */
namespace Saga {
	/**
	 * キャラクター戦闘用パラメータクラス
	 */
	public class CharacterBattleData {

		/** プロパティ */
		public SafeValue.SafeInt	hp;			// 戦闘HP
		public SafeValue.SafeInt	ac;			// 戦闘ACT

		/**
		 * コンストラクタ
		 */
		public CharacterBattleData( int _hp, int _ac ){
			hp = _hp;
			ac = _ac;
		}
	}
}
