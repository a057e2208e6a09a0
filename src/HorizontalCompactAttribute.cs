/*
 * Unity property attribute carrying one flag, withLabel, which is fixed by the constructor
 * argument and read-only afterwards, since its setter is private.
 */
using UnityEngine;

namespace Saga
{
    /// <summary>
    /// A "with-label-or-not" version of EditorGUILayout.PropertyField
    /// </summary>
    public class HorizontalCompactAttribute : PropertyAttribute
    {
        #region パブリックプロパティ
        //ラベル付きかどうか
        public bool withLabel { get; private set; }
        #endregion

        #region パブリック関数
        public HorizontalCompactAttribute(bool withLabel)
        {
            this.withLabel = withLabel;
        }

        #endregion
    }
}
