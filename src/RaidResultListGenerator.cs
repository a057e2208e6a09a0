/*
 * Shows a list of raid results in an InfiniteScroll, one result per scroll entry. Initialize
 * stores the master list and copies it, and Generate rebuilds the scroll from the copy.
 * AnimateScrollToItem moves the scroll toward an entry over a few frames and then places it
 * exactly with ShowLatestItem.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
    public class RaidResultListGenerator : MonoBehaviour 
    {
        private List<RaidResult> __master__;
        private List<RaidResult> datas;
        private bool isInitialized = false;
        /// <summary>
        /// Each frame moves deltaTime / 0.1 of the first distance; at 60 frames a second that is
        /// about a sixth of the way per frame, so the move takes about six frames.
        /// </summary>
        private const float ANIMATE_SCROLL_SPEED = 0.1f; // 再生スピード
        
        [SerializeField]
        private InfiniteScroll infiniteScroll;                              // スクロールさせるＰａｎｅｌ

        public bool isDoneInitializeCoroutine()
        {
            return infiniteScroll.isDoneInitializeCoroutine;
        }

        public bool CheckLast(int _num)
        {
            return infiniteScroll.CheckLast(_num);
        }

        public void Initialize( List<RaidResult> _datas )
        {
            SetMaster(_datas);

            InitializeList();

            isInitialized = true;
        }

        public void Generate()
        {
            StartCoroutine(GenerateCroutine());
        }

        private IEnumerator GenerateCroutine()
        {
            if (infiniteScroll.isInitialized)
            {
                infiniteScroll.ResetData();
            }

            infiniteScroll.Initialize( datas.Count, 0);

            while (false == infiniteScroll.isDoneInitializeCoroutine)
            {
                yield return null;
            }

            infiniteScroll.ShowLatestItem(0, 1);
        }


        private void SetMaster (List<RaidResult> _datas )
        {
            __master__ = _datas;
        }

        public RaidResult GetData(int _count)
        {
            // Returns null for an index past the end.
            return datas.Count > _count ? datas[_count] : null;
        }

        public int GetDataCount()
        {
            return datas.Count;
        }

        public void InitializeList()
        {
            this.datas = new List<RaidResult>(this.__master__);
        }
        
        public List<RectTransform> GetItemList()
        {
            return infiniteScroll.GetItemList();
        }    
        /// <summary>
        /// 指定した場所まで自動スクロール
        /// </summary>
        public System.Collections.IEnumerator AnimateScrollToItem(int _index, int _offset)
        {
            // Only indexes above 1 are animated, and then toward index - 1. Index 0 is placed
            // directly with offset 1, and index 1 is placed at index 0 with offset 0.
            if (_index > 1)
            {
                _index--;
                var destinationY = infiniteScroll.GetItemPosition(_index, _offset);
                // The distance is taken once, so every frame moves the same share of the first gap
                // instead of slowing down near the end.
                var distance = destinationY - infiniteScroll.GetCurrentPosition().y;

                var isFinish = false;
                while (!isFinish)
                {
                    yield return null;

                    var speed = Time.deltaTime / ANIMATE_SCROLL_SPEED;
                    // Capped at 1 so that one long frame cannot move more than the full distance.
                    speed = (speed > 1f ? 1f : speed);
                    var delta = (speed * distance);

                    // まず移動させて...
                    infiniteScroll.ManualScroll (delta);

                    // 移動した後での到達点への距離を求める
                    var currentDistance = destinationY - infiniteScroll.GetCurrentPosition().y;

                    // 符号がかわったら到達ってことで共通処理へ
                    if ((distance > 0f && currentDistance <= 0f) || (distance < 0f && currentDistance >= 0f))                     
                    {
                        if (_offset != 0)
                        {
                            _offset = 0;
                            destinationY = infiniteScroll.GetItemPosition(_index, _offset);
                            distance = destinationY - infiniteScroll.GetCurrentPosition().y;
                        }
                        else
                        {
                            isFinish = true;
                        }
                    }
                }
                
                // The final placement below uses offset 0, whatever offset the call was given.
                _offset = 0;

            }else{
                if (_index == 0)
                {
                    _offset = 1;
                }else
                {
                    _offset = 0;
                }
                _index = 0;          
            }

            infiniteScroll.ShowLatestItem(_index, _offset);
        }

        public void ShowLastestItem(int _index, int _offset)
        {
          infiniteScroll.ShowLatestItem(_index, _offset);
        }
    }
}
