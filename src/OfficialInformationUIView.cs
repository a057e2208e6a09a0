/*
 * Builds a column of image buttons from the entries of the "official" localization file, each
 * opening that entry's text as a URL. Initialization loads the button prefab, waits for the file,
 * and sorts its keys. It keeps the keys that have non-empty text and an existing image path, then
 * requests all those sprites in one bundle load. When the load finishes, one button is created per
 * kept entry under informationContent, named after its key. A click converts that name back into a
 * key to read the URL.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Saga
{
	public class OfficialInformationUIView : MonoBehaviour
	{	
		private const string OFFICIAL_FILE = "official";

		// インフォメーションレイアウト
		[SerializeField]
		private Transform informationContent;

		// ボタン
		private GameObject prefab;

		// 初期化する
		private void Awake()
		{
			StartCoroutine("Initialize");
		}

		// 初期化
		private IEnumerator Initialize()
		{
			yield return StartCoroutine(LoadAsyncAsset("UI/Option/OfficialInfoButton", delegate (object _asset) {
				this.prefab = _asset as GameObject;
			}));
			// Without the prefab, no buttons are built.
			if(prefab == null){ yield break; }

			I18n.Instance.Load(OFFICIAL_FILE);
			while(!I18n.Instance.IsLoaded(OFFICIAL_FILE)){
				yield return null;
			}

			int count = I18n.Instance.Count(OFFICIAL_FILE);
			string[] keys = new string[count];
			I18n.Instance.Keys(OFFICIAL_FILE).CopyTo(keys, 0);
			// The sort is by string, not by number. For example, keys "2" and "10" come out as
			// "10", "2", and buttons appear in this order.
			System.Array.Sort(keys);

			Dictionary<string, AssetType> loadimageList = new Dictionary<string, AssetType>();
			List<IndexPathPair> indexPathList = new List<IndexPathPair>();
			for(int i = 0; i < count; i++){
				if(I18n.Instance.t(keys[i].ToString(), OFFICIAL_FILE) == string.Empty){ continue; }

				// The key number is zero-padded to four digits. For example, 7 becomes
				// "official_0007".
				string path = "Additional/Official/official_" + string.Format("{0:D4}", keys[i].ToInt());
				// Non-Japanese languages take the image from a localized folder, keeping the same
				// numeric suffix.
				if(!I18n.Instance.isJapanese) {
					path = I18n.Instance.GetImagePathGlobal("Localized/{LCID}/Image/Options/official_") + string.Format("{0:D4}", keys[i].ToInt());
				}
				// Entries without an image asset are dropped, even if they have a link.
				if(!ResourceManager.Instance.IsExist(path)){ continue; }

				// 画像情報を保持
				if(!loadimageList.ContainsKey(path) && !string.IsNullOrEmpty(I18n.Instance.t(keys[i], OFFICIAL_FILE))){
					loadimageList.Add(path, AssetType.SPRITE);
					indexPathList.Add(new IndexPathPair() {
						index = keys[i],
						path = path
					});
				}
			}

			// Buttons are built only after all listed sprites have loaded, in sorted key order.
			ResourceManager.Instance.GetAssetBundle(loadimageList, true, delegate(string[] _paths) {

				for(int i = 0; i < indexPathList.Count; i++){
					GameObject linkButton = Instantiate(prefab);
					if(linkButton == null){ continue; }

					Sprite sprite = ResourceManager.Instance.Fetch<Sprite>(indexPathList[i].path);
					// An entry whose sprite cannot be fetched gets no image or click handler.
					if(sprite == null){ continue; }
					linkButton.GetComponent<Image>().sprite = sprite;

					linkButton.transform.SetParent(this.informationContent.transform, false);
					linkButton.name = indexPathList[i].index;
					// The listener reads the button's name, which holds the entry's key.
					// linkButton is declared inside the loop, so each lambda captures its own
					// button.
					linkButton.GetComponent<Button>().onClick.AddListener(() => OnClickLinkButton(linkButton.name.ToInt()));
				}

            }, false);

		}

		/// <summary>
		/// Polls the request once per frame. The callback receives the asset even when it is null,
		/// so callers must check it.
		/// </summary>
		private IEnumerator LoadAsyncAsset(string _path, System.Action<object> _callback)
		{
			ResourceRequest resourceRequest = Resources.LoadAsync(_path);
			while (resourceRequest.isDone == false) {
				yield return 0;
			}
			if(_callback != null){
				_callback.Invoke(resourceRequest.asset);
			}
		}

		// リンク一覧
		private void OnClickLinkButton(int _index)
		{
			SoundPlayer.Instance.PlayButtonOK();
			// The URL is the text stored under the clicked key. An empty entry opens nothing.
			string link = I18n.Instance.t(_index.ToString(), OFFICIAL_FILE);
			if(!string.IsNullOrEmpty(link)){
				Application.OpenURL(link);
			}
		}

		// パスデータ
		private class IndexPathPair
		{
			public string index;
			public string path;
		}
	}
}
