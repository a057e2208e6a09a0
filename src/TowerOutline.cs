/*
 * Sets the tower gauge sprite on this object's Image and the area-index sprite on AreaIndexImage,
 * then moves AreaIndexImage under one of the preset anchors chosen from the tower's area index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
    public class TowerOutline : MonoBehaviour
    {
        private const int MAX_INDEX_NUM = 11;

        [SerializeField]
        private RectTransform AreaIndexImage;

        [SerializeField]
        private RectTransform[] IndexPositions = new RectTransform[MAX_INDEX_NUM];

        public void SetContents(Sprite _towerGage, Sprite _towerIndex, Tower _tower)
        {
            var towerGageImage = GetComponent<Image>();
            towerGageImage.sprite = _towerGage;
            if(AreaIndexImage != null)
            {
                var towerIndexImage = AreaIndexImage.GetComponent<Image>();
                if(towerIndexImage != null)
                {
                    towerIndexImage.sprite = _towerIndex;
                }
            }

            // The slot is AreaIndex minus one, clamped to the last slot: AreaIndex 4 uses
            // IndexPositions[3], while 11 or 15 both use IndexPositions[10].
            var indexNo = _tower.AreaIndex >= MAX_INDEX_NUM ? MAX_INDEX_NUM - 1: _tower.AreaIndex - 1;
            AreaIndexImage.SetParent(IndexPositions[indexNo], false);
        }
    }
}
