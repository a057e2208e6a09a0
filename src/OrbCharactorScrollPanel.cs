/*
 * Lists, in a four-column infinite scroll, the characters that hold a given orb in one of their
 * slots in a state other than EQUIPED. Initialize stores the item and rebuilds charaIdList; if the
 * list is empty it returns false and leaves the scroll untouched. Otherwise a coroutine gives the
 * scroll its row count. Each row view then uses CountToIndex and charaIdList to pick its
 * characters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Saga.InfiniteScrolls;

namespace Saga
{
	public class OrbCharactorScrollPanel : MonoBehaviour
	{
		/// ---------------------------------------------------------------------
		/// <summary>
		/// モデルの参照
		/// </summary>
		//----------------------------------------------------------------------
		public GachaModel gachaModel;
		/// ---------------------------------------------------------------------
		/// <summary>
		/// ScrollPanel
		/// </summary>
		/// 
		//----------------------------------------------------------------------
		[SerializeField]
		private InfiniteScroll infScroll;
		/// <summary>
		/// Icons per row. Initialize divides by a literal 4f, so the two values must change
		/// together.
		/// </summary>
		public const int COLUMN_COUNT = 4;

	    protected Item item;

	    /// <summary>
	    /// Rebuilt on each CheckOrbCharaCount call and read directly by the row views.
	    /// </summary>
	    public List<int> charaIdList;


        public bool Initialize(Item _item)
        {
            item = _item;

			if (CheckOrbCharaCount() == 0)
			{
				return false;
			}

            StartCoroutineInitialize();

			return true;
        }

	    protected int CheckOrbCharaCount()
	    {
	        charaIdList = new List<int>();

	        foreach (var chara in GameManager.Instance.charactersHolder.Gets().Values)
	        {
	            // Checks orb slots 0 to 5. The break makes sure a character is added at most once,
	            // even if several slots match.
	            for (int i = 0; i < 6; i++)
	            {
	                if (chara.GetOrbId(i) == item.id && chara.GetOrbState(i) != Character.OrbState.EQUIPED)
	                {
	                    charaIdList.Add(chara.characterId);

	                    break;
	                }
	            }
	        }

	        return charaIdList.Count;
	    }


	    public void StartCoroutineInitialize()
	    {
	        StartCoroutine(Initialize());
	    }

		/// ---------------------------------------------------------------------
		/// <summary>
		/// 初期化処理
		/// </summary>
		//----------------------------------------------------------------------
		private IEnumerator Initialize()
		{
		    // Rounds up to whole rows; for example 9 characters give 9 / 4 = 2.25, which becomes 3
		    // rows.
		    int line = Mathf.CeilToInt(charaIdList.Count / 4f);
		    infScroll.Initialize(line, 0);

			yield break;
		}

		/// ---------------------------------------------------------------------
		/// <summary>
		/// 行番号からリストの添え字を求める
		/// </summary>
		/// <param name="_count">行番号</param>
		/// <param name="_offset">オフセット</param>
		//----------------------------------------------------------------------
		public int CountToIndex(int _count, int _offset)
		{
			// Row number times COLUMN_COUNT plus the offset; for example row 2 with offset 0 gives
			// 8. Row 0 returns the offset, which is the same value the formula gives.
			if (_count == 0) return _offset;

			int index = _count * COLUMN_COUNT;

			return index + _offset;
		}
    }
}
