/*
 * Holds the shop's default icon size, a shared, reassignable 100 by 100 Vector2.
 */
using UnityEngine;

namespace Saga {
	public static class ShopConst {
		// ICONの初期値
		public static Vector2 ICON_SIZE = new Vector2 (100, 100);
	}
}
