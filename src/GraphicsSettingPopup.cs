/*
 * Lets the player pick low, middle or high graphics quality, each shown with its own check mark. A
 * choice only moves the check mark. The quality is applied in Hide, and only if it differs from
 * the value read when the popup opened.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Saga {
	public class GraphicsSettingPopup : Popup {
		private int currentQuality;
		private int selectQuality;
		/// <summary>
		/// Indexed by quality level: 0 low, 1 middle, 2 high.
		/// </summary>
		private GameObject[] checkMark = new GameObject[3];

		public static GraphicsSettingPopup Show(float _width = 800f, float _height = 500f) {
			GraphicsSettingPopup popup = Popup.Create(_width, _height, (GameObject _gameObject) => {
				return _gameObject.AddComponent<GraphicsSettingPopup>();
			}, false) as GraphicsSettingPopup;
			popup.SetContents();
			return popup;
		}

		public void SetContents() {
			var obj = UnityEngine.Object.Instantiate(
				Resources.Load<GameObject>("UI/Popup/GraphicsSetting")
			);
			obj.transform.SetParent(contents.transform, false);

			var btn1 = obj.transform.Find("LowQuality/Button").GetComponent<Button>();
			btn1.onClick.AddListener(() => {
				ChangeQuality(0);
			});
			var btn2 = obj.transform.Find("MiddleQuality/Button").GetComponent<Button>();
			btn2.onClick.AddListener(() => {
				ChangeQuality(1);
			});
			var btn3 = obj.transform.Find("HighQuality/Button").GetComponent<Button>();
			btn3.onClick.AddListener(() => {
				ChangeQuality(2);
			});

			checkMark[0] = obj.transform.Find("LowQuality/CheckMark").gameObject;
			checkMark[1] = obj.transform.Find("MiddleQuality/CheckMark").gameObject;
			checkMark[2] = obj.transform.Find("HighQuality/CheckMark").gameObject;

			currentQuality = PerformanceSetting.GetQuality();
			// Stored levels above 2 are shown as high; e.g. 3 becomes 2, and closing with high
			// still selected leaves the stored 3 unchanged.
			if (currentQuality > 2) {
				currentQuality = 2;
			}
			selectQuality = currentQuality;

			for (int i = 0; i < 3; i++) {
				// Only the marks for other levels are hidden; the current one keeps whatever state
				// it has in the prefab.
				if (currentQuality != i) {
					checkMark[i].SetActive(false);
				}
			}
		}

		private void ChangeQuality(int _quality) {
			if (selectQuality != _quality) {
				//以前のチェック消去
				checkMark[selectQuality].SetActive(false);

				selectQuality = _quality;
				//現在選択を表示
				checkMark[selectQuality].SetActive(true);
			}
		}

		public override void Hide() {
			if (selectQuality != currentQuality) {
				//画質適用
				PerformanceSetting.SetQuality(selectQuality);
			}
			base.Hide();
		}
	}
}
