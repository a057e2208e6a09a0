/*
 * List helpers: Shuffle returns a randomly reordered copy, and GetLast pops the last element.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Saga
{
    /// <summary>
    /// リスト拡張
    /// </summary>
    public static class ListExtentions
    {
        #region 変数(プライベート)
        /// <summary>
        /// Shared by all Shuffle calls and seeded once, on first use, from whole seconds of
        /// Time.time, so sequences repeat for the same startup second.
        /// </summary>
        private static System.Random random = null;
        #endregion

        #region 関数
        /// <summary>
        /// リストの要素を入れ替える
        /// </summary>
        /// <param name="_list">リスト情報</param>
        /// <typeparam name="T">ジェネリック</typeparam>
        /// <returns>入れ替えたリスト</returns>
        public static List<T> Shuffle<T>(this List<T> _list)
        {
            // Works on a copy, so the caller's list keeps its order.
            List<T> shuffle = new List<T>(_list);

            if (random == null)
            {
                 random = new System.Random((int)Time.time);
            }

            int n = shuffle.Count;
            // Fisher–Yates: for 3 items, index 2 swaps with one of 0–2, then index 1 swaps with 0
            // or 1.
            while (n > 1)
            {
                n--;
                int k = random.Next(n + 1);
                T temp = shuffle[k];
                shuffle[k] = shuffle[n];
                shuffle[n] = temp;
            }

            return shuffle;
        }
        /// <summary>
        /// 最後のデータを取得する
        /// </summary>
        /// <typeparam name="T">ジェネリック</typeparam>
        /// <param name="_list">リスト</param>
        /// <returns>最後のデータ</returns>
        public static T GetLast<T>(this List<T> _list)
        {
            int index = _list.Count - 1;

            // On an empty list, default(T) is returned and nothing is removed; otherwise the list
            // shrinks by one.
            T item = default(T);

            if(0 <= index)
            {
                item = _list[index];

                _list.RemoveAt(index);
            }
            
            return item;
        }
        #endregion
    }
}
