/*
 * Test scene script. Start applies a black background fog and starts a coroutine that loads a
 * sprite sheet and walks its sprites. Other methods load a character prefab into rootTransform and
 * call its view's Init with nulls, lay out orb and core item icons under uiRoot, and pack and
 * unpack a MsgPack sample. ReloadScene only switches the fog to red. The load callbacks share one
 * pattern: instantiate the loaded asset and parent it under rootTransform when that is set.
 */
using UnityEngine;
using System.Collections;
using Saga;

namespace Saga
{
    public class _TestEffectMain : MonoBehaviour {
	
	    public Transform rootTransform;

	    public RectTransform uiRoot;

	    // Use this for initialization
	    void Start () {
	    StartCoroutine (TestMultipleSprite ());
        ShaderSetting.SetBackGroundFog(Color.black, 0f, 60f, 1f);
	    }
	    
	    // Update is called once per frame
	    void Update () {
	    }

	    void CreateCharacter() {
            string path = "Additional/Characters/Prefab/chr106_1";
            Saga.ResourceManager.Instance.GetAssetBundle(path, AssetType.COMMON, false, cbGetAssetBundleCharacter);
	    }

    void cbGetAssetBundleCharacter(UnityEngine.Object _asset) {

		// The as cast gives null when the loaded asset is not a GameObject.
		GameObject obj = Instantiate(_asset) as GameObject;

		// 親をセット
		if (rootTransform != null) {
			// SetParent without a second argument keeps the world position and adjusts the local
			// values to match.
			obj.transform.SetParent(rootTransform);		
		}

        // キャラクターだった場合
        CharacterBaseView view = obj.GetComponent<CharacterBaseView>();

        view.Init(null, null);
    }


	    void CreateField() {
	    }

	    void cbGetAssetBundleField(UnityEngine.Object _asset) {
		    var obj = Instantiate(_asset) as GameObject;

		    // 親をセット
		    if (rootTransform != null) {
			    obj.transform.SetParent(rootTransform);		
		    }
	    }

	    // エフェクトをわかりやすいように登録順に並べる
	    void CreateEffect() {
		    // Each index matches the trailing number in the comments, with null in unused slots,
		    // so index 10 is atk_magic001.
		    string [] effects = new string [] {
			    // 対象 ダメージ or 回復	名前	対象 表裏/中央
			    null,
			    "dmg_normal001",			// 1
			    "dmg_normal002",			// 2
			    "skill_trislash001",	// 3
			    "atk_rear001",			// 4
			    "death_normal001",		// 5
			    "heal_normal001",		// 6
			    null,
			    null,
			    "atk_front001",			// 9
			    "atk_magic001",			// 10
			    null
		    };

		    var targetEffect = effects[10];
		    if (targetEffect != null) {
		    }
	    }

	    void cbGetAssetBundleEffect(UnityEngine.Object _asset) {
		    var obj = Instantiate(_asset) as GameObject;

		    // 親をセット
		    if (rootTransform != null) {
			    obj.transform.SetParent(rootTransform);
		    }
	    }

        private IEnumerator TestMultipleSprite() {
            // The callback fetches the sheet's sprites by path and sheet name; the coroutine
            // itself ends at once.
            Saga.ResourceManager.Instance.GetAssetBundle("additional/images/icon_quest_001", AssetType.SPRITESHEET, false, (UnityEngine.Object obj) =>
            {
                var images = Saga.ResourceManager.Instance.FetchWithSubAssets<Sprite>("additional/images/icon_quest_001", "icon_quest_001");
                foreach (var image in images) {
                }
            });
            yield break;
        }

        /// <summary>
        /// USERDATAフレームを表示する
        /// </summary>
        private void DebugPrintItemHolder()
        {
            var holder = GameManager.Instance.itemHolder;
            int i = 0;
            foreach (var id in holder.GetOwnItemIds(ItemConst.Category.ORB_AND_CORE)) {
                var item = holder.Get(id);

                var icon = ItemHelper.CreateIcon(item, ItemIcon.DefineParts.AMOUNT);// キーアイテム持たしてないのでなんもでない
                var iconGo = icon.gameObject;

                iconGo.transform.SetParent(uiRoot.transform, false);
                // Each icon sits 100 units further right than the last, so the third one lands at
                // +200 on x.
                iconGo.transform.localPosition += new Vector3(i++ * 100, 0, 0);

            }
        }

        /// <summary>
        /// MsgPackテスト
        /// </summary>
        private void TestMsgPack()
        {
            // MsgPackくんだよ
            MsgPack.BoxingPacker boxingPacker = new MsgPack.BoxingPacker();
            // 型ごとパック
            var packbytes = boxingPacker.Pack(new object[]{1, 2, new object[]{3, 4}});
            // 解凍
            var unpack = boxingPacker.Unpack(packbytes);
        }

        #region Debug

        public void ReloadScene()
        {
            // Red fog, against the black set in Start, makes each call visible on screen.
            ShaderSetting.SetBackGroundFog(Color.red, 0f, 60f, 1f);
        }
        #endregion
    }
}
