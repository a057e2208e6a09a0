/*
 * Shows a tower treasure popup. Initialize parents it under a root, fills its text and icon, hooks
 * animation end events and plays a jingle. When the in-animation ends, the Go button appears, and
 * clicking it calls the close callback. CloseWithAddTreasure hides the frame and triggers the out
 * animation, whose end event destroys the object and passes the treasure to the completion
 * callback. Initialize must run first, because the other calls depend on the data and callbacks it
 * sets.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga;

namespace Saga
{
    public class TreasureGetEffect : MonoBehaviour {

        /// <summary>
        /// 透過部分
        /// </summary>
        [SerializeField]
        GameObject ObjFrame;

        /// <summary>
        /// 宝のアイコン
        /// </summary>
        [SerializeField]
        Image ImgTreasure;

        /// <summary>
        /// 宝の内容
        /// </summary>
        [SerializeField]
        StyledText TxtTreasure;

        /// <summary>
        /// ボタンの参照
        /// </summary>
        [SerializeField]
        Button BtnGo;

        /// <summary>
        /// 閉じるコールバック
        /// </summary>
        UnityEngine.Events.UnityAction onClickClose;

        /// <summary>
        /// 完了（完了後にCloseがしたいので登録しておきましょう）
        /// </summary>
        UnityEngine.Events.UnityAction<Tower.Treasure> onCompleteOutEffect;

        /// <summary>
        /// The treasure passed to Initialize; its Type picks both the text key and the sprite name.
        /// </summary>
        Tower.Treasure treasureData;


        /// <summary>
        /// Initialize the specified _newTreasure.
        /// </summary>
        /// <param name="_newTreasure">New treasure.</param>
        public void Initialize(Tower.Treasure _newTreasure, Transform _root, UnityEngine.Events.UnityAction _onClickClose) {
            treasureData = _newTreasure;
            // Passing false keeps the prefab's local position and scale instead of preserving its
            // world placement.
            transform.SetParent(_root,false);
            SetContent();
            onClickClose = _onClickClose;

            var anim = GetComponent<Animator>();
            var clip = anim.runtimeAnimatorController.animationClips;
            // The first clip is taken as the in-animation and the last as the out-animation. With
            // a single clip, both events go on the same clip.
            if (clip != null && clip.Length > 0) {
                // 入り
                var clip_in = clip[0];
                // AddEvent changes the clip asset shared by the controller, so an end event that
                // is already on the clip is not added again.
                SetAniEvent(clip_in, "OnCompateInEffect");

                // 出
                var clip_out = clip[clip.Length-1];
                SetAniEvent(clip_out, "OnCompleteOutEffect");
            }
        
            // SE
            Saga.SoundPlayer.Instance.PlaySE(SoundPlayer.SE.ITEM_GET_JINGLE01);
        }

        /// <summary>
        /// Builds an event placed at the clip's length, so the named method runs as the clip ends,
        /// with an int parameter of 0.
        /// </summary>
        void SetAniEvent(AnimationClip _aniClip, string _functionName) {
            var AnimIn = new AnimationEvent();
            AnimIn.functionName = _functionName;
            AnimIn.intParameter = 0;
            AnimIn.time = _aniClip.length;
            if (System.Array.Exists(_aniClip.events, (e) => e.functionName == _functionName)) {
                return;
            }
            _aniClip.AddEvent(AnimIn);
        }

        /// <summary>
        /// コンテンツをセットする
        /// </summary>
        void SetContent() {
            if (TxtTreasure != null) {
                // The localized key is slot_treasure_ plus the treasure type, looked up in the
                // tower table.
                TxtTreasure.text = I18n.Instance.t("slot_treasure_" + treasureData.Type, "tower");
            }

            // 画像セット
            var imgTreasureName = "img_slot_treasure_" + treasureData.Type;

            string atlasPath = "Additional/Tower/tower";
            string atlasName = "tower";
            Saga.ResourceManager.Instance.GetAssetBundle(atlasPath, AssetType.SPRITESHEET, true /*mem cache*/, (UnityEngine.Object _paths) =>
            {
                // The sprite is matched by exact name among the atlas sub-assets. When nothing
                // matches, Array.Find yields null and the image gets no sprite.
                var imgs = Saga.ResourceManager.Instance.FetchWithSubAssets<Sprite>(atlasPath, atlasName);
                if (imgs != null) {
                    ImgTreasure.sprite = System.Array.Find(imgs, (res) => {
                        return res.name == imgTreasureName;
                    }) as Sprite;

                    // Sets an opaque white tint once the sheet has loaded, so the icon shows in
                    // its own sprite colors.
                    ImgTreasure.color = new Color(1,1,1,1);
                }
            });

        }

        #region Events

        /// <summary>
        /// ボタンを押した時の挙動
        /// </summary>
        public void OnClickButtonGo() {
            // ボタンSE
            Saga.SoundPlayer.Instance.PlayButtonOK ();

            // 閉じる処理を呼ぶ
            if (onClickClose != null) {
                onClickClose();
            }
        }

        /// <summary>
        /// アニメーションが完了した
        /// </summary>
        public void OnCompateInEffect() {
            BtnGo.gameObject.SetActive(true);
        }

        /// <summary>
        /// アニメーションが完了した
        /// </summary>
        public void OnCompleteOutEffect() {
            // Destroy takes effect at the end of the frame, so the callback below still runs on
            // this object.
            Close();

            // アニメーション完了した
            if (onCompleteOutEffect != null) {
                onCompleteOutEffect(treasureData);
            }
        }
        #endregion Events

        /// <summary>
        /// 宝箱を開くエフェクトを閉じて宝を増やす
        /// </summary>
        public void CloseWithAddTreasure(UnityEngine.Events.UnityAction<Tower.Treasure> _onCompleteOutEffect) {
            // 透過を消しておく
            ObjFrame.SetActive(false);
            // コールバックを登録
            onCompleteOutEffect = _onCompleteOutEffect;
            // 終了
            GetComponent<Animator>().SetTrigger("OnTreasureOut");
        }

        public void Close() {
            Destroy(this.gameObject);
        }
    }
}
