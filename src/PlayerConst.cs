/*
 * Holds player text length caps as static readonly fields, read at runtime.
 */
namespace Saga {
	public static class PlayerConst {
		// ユーザ名が最大何文字か
		public readonly static int CHARACTER_NAME_MAX = 15;

		// グループコメントの最大文字数。
		public static readonly int COMMENT_MAX = 100;

	}
}
