/*
 * Cycles an Image through a list of sprites, advancing one sprite each time the elapsed-time
 * counter reaches the interval; sprites can be added or removed at runtime and the shown sprite is
 * refreshed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
    public class FlipAnimation : MonoBehaviour {

        public float interval;   //アニメーション間隔
        protected float counter; //経過時間
        protected int index;    //表示するスプライトのインデックス

        [SerializeField]
        protected Image image;

        public List<Sprite> sprites = new List<Sprite>();  //再生するスプライトのリスト

        //スプライトの数
        public int SpriteCount {
            get { return sprites.Count; }
        }

        private void Awake() {
            // Starting at the interval makes the first Update advance at once, so with three
            // sprites the first frame shows sprites[1].
            counter = interval;
        }

        private void Update() {
            if (sprites.Count <= 1) {
                return;
            }

            counter += Time.deltaTime;

            if (counter >= interval) {
                // Resetting to zero drops any overshoot past the interval.
                counter = 0f;

                //次のスプライトを表示する
                index++;
                if (index >= sprites.Count) {
                    index = 0;
                }

                image.sprite = sprites[index];
            }
        }

        public void AddSprite(Sprite _image) {
            sprites.Add(_image);
            // The first sprite added is shown immediately because Update never animates a single
            // sprite.
            if (sprites.Count <= 1) {
                image.sprite = _image;
            }
        }

        public void RemoveSprite(Sprite _image) {
            if (sprites.Contains(_image)) {
                sprites.Remove(_image);
            }

            //現在のアニメーションをリフレッシュ
            if (sprites.Count > 0) {
                if (index >= sprites.Count) {
                    index = 0;
                }
                image.sprite = sprites[index];
            }
        }

        public bool ContainsSprite(Sprite _image) {
            return sprites.Contains(_image);
        }
    }
}
