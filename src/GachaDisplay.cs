/*
 * Lays out gacha display contents in a grid of COLUMN_COUNT columns through an infinite scroll.
 * Initialize polls each frame until a gachaModel is assigned, then sizes the scroll by row count.
 * Rows turn their row number back into a content index with CountToIndex.
 */
using System.Collections;
using UnityEngine;

namespace Saga {
    public class GachaDisplay : MonoBehaviour {

		//-------------------------
		// publics
		//-------------------------
		public GachaModel gachaModel;

		//-------------------------
		// Inspectors
		//-------------------------
		[SerializeField] InfiniteScroll infScroll;

		//-------------------------
		// constants
		//-------------------------
		public const int COLUMN_COUNT = 6;

		//-----------------------------------------------
		// MonoBehaviour Methods
		//-----------------------------------------------
		void Awake() {
			StartCoroutine(Initialize());
		}

		//-----------------------------------------------
		// privates
		//-----------------------------------------------
		IEnumerator Initialize() {
			while(gachaModel == null) {
				yield return null;
			}

			// 行カウントを求めスクロール初期化
			int rowCount = Mathf.CeilToInt(gachaModel.displayContents.Count / (float) COLUMN_COUNT);
			// For example, 13 contents give ceil(13 / 6.0) = 3 rows, and zero contents give 0
			// rows.
			infScroll.Initialize(rowCount, 0);
		}

		//-----------------------------------------------
		// publics
		//-----------------------------------------------
		//行数から指定のオフセット分加算
		public int CountToIndex(int _count, int _offset) {
			// Both branches give row × COLUMN_COUNT + offset; for example, row 2 with offset 0
			// gives index 12.
			if(_count == 0) {
				return _offset;
			} else {
				int count = _count * COLUMN_COUNT;
				return count + _offset;
			}
		}
	}
}
