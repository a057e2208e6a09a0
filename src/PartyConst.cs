/*
 * Holds party-related integer constants, including a cap of five units.
 */
namespace Saga {
	public class PartyConst {
		public const int MAX_UNIT = 5;
		public const int PARTY_SELECT_TIME_UP = 1;
	}
}
