/*
 * Outline effect for Text that draws eight offset copies around the glyphs instead of the base
 * four. The offset can be derived from the best-fit font size. Awake caches the Text graphic, and
 * ModifyMesh rebuilds the vertex stream with the copies added on each mesh update.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;                        // List

namespace Saga
{
    /// <summary>
    /// Textで使用されるアウトラインの描画オーバーライドクラス
    /// フォントサイズから、効果の大きさを自動算出する
    /// </summary>
    public class Outline8 : Outline
    {
        #region 定数
        /// <summary>
        /// 1フォントサイズの単位
        /// </summary>
        private const float DISTANCE_PER_FONT_SIZE = 10.0f;
        #endregion

        #region Inspector Variables
        /// <summary>
        /// 自動計算を有効にするかどうか
        /// </summary>
        [SerializeField]
        protected bool isAutoCalculateEffectDistance = true;
        #endregion

        #region private
        /// <summary>
        /// TextのMonobehavior
        /// </summary>
        private Text textComponent;
        #endregion

        #region Unityのライフサイクルイベントメソッド
        /// <summary>
        /// 生成時に呼ばれるメソッド
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Textクラスのインスタンスが無い場合取得する
            if(textComponent == null)
            {
                // If the graphic isn't a Text, this stays null and the inspector distance is used.
                textComponent = this.graphic as Text;
            }
        }
        /// <summary>
        /// Meshの更新時に呼ばれるメソッド
        /// </summary>
        /// <param name="vh">頂点状態</param>
        public override void ModifyMesh(VertexHelper vh)
        {
            if(!this.IsActive())
            {
                return;
            }

            //自動計算が有効なら、フォントサイズから自動算出する
            Vector2 newEffectDistance = base.effectDistance;
            if(textComponent != null && isAutoCalculateEffectDistance)
            {
                // Font size divided by 10 on both axes, e.g. 30 gives (3, 3).
                newEffectDistance = Vector2.one * (textComponent.cachedTextGenerator.fontSizeUsedForBestFit / DISTANCE_PER_FONT_SIZE);
            }

            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);

            // Room for the original block plus eight copies.
            verts.Capacity = verts.Count * 9;

            var start = verts.Count;
            var startIndex = 0;

            for(int i = -1; i <= 1; ++i)
            {
                for(int j = -1; j <= 1; ++j)
                {
                    if(i != 0 || j != 0)
                    {
                        // Each pass slides a window of one original-sized block forward; with 4
                        // vertices the windows run [0,4), [4,8) … [28,32).
                        var end = startIndex + start;
                        this.ApplyShadow(verts, this.effectColor, startIndex, end, newEffectDistance.x * i, newEffectDistance.y * j);
                        startIndex = end;
                    }
                }
            }

            // The mesh is replaced with the enlarged stream.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
        #endregion
    }
}
