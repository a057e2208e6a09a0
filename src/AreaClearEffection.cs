using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// エリアクリア演出クラス.
	/// </summary>
	public class AreaClearEffection : MonoBehaviour
	{
		
		// 演出の開始時刻
		private float startedTime;
		// 演出の時間
		[SerializeField]
		private float effectionTime = 2.0f;
		// エリアクリア数を表示するイメージ
		[SerializeField]
		private Image[] areaNumbers = new Image[4];
		// Number数字用スプライト配列
		[SerializeField]
		private Sprite[] numberSprites = new Sprite[10];

		/// <summary>
		/// 初期化処理.
		/// </summary>
		private void Start ()
		{
			// The start time is taken from the level clock, so a scene reload restarts the minimum
			// display time.
			startedTime = Time.timeSinceLevelLoad;
		}

		/// <summary>
		/// エリアクリア数が数字配列を初期化.
		/// </summary>
		/// <param name="areaIndex">Area index.</param>
		public void Initialize(int areaIndex)
		{
			SetNumber(areaIndex);
		}

		/// <summary>
		/// エリアクリア数の数字を設定.
		/// </summary>
		/// <param name="number">Number.</param>
		private void SetNumber(int number)
		{
			// 数を文字ひとつずつに分解
			string txt = number.ToString();
			// Digits are written least significant first: for 123, slot 0 gets 3, slot 1 gets 2,
			// slot 2 gets 1, and slot 3 is hidden. Digits beyond the slot count are dropped.
			for(int i = 0; i < areaNumbers.Length; ++i)
			{
				if(i < txt.Length)
				{
					// 数により取得するスプライトを取得
					int num = txt.Substring(txt.Length - 1 - i, 1).ToInt();
					// Each digit is 0 to 9, so it indexes the ten number sprites directly. A
					// negative number would put '-' into the text and fail to parse as a digit.
					areaNumbers[i].sprite = numberSprites[num];
				}
				else
				{
					// 描画不要なので非表示に
					areaNumbers[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// クリック処理.
		/// </summary>
		public void OnClick ()
		{
			// Clicks are ignored until the effect time has passed since Start, so the effect
			// cannot be dismissed early.
			if ((Time.timeSinceLevelLoad - startedTime) < effectionTime) {
				return;
			}
			// 演出終了でUIを破棄
			GameObject.Destroy (this.gameObject);
			// バックキーの無効状態を元に戻す
			SceneManager.Instance.EnableBackKeyEvent(true);
		}

		/// <summary>
		/// 表示中に呼びたいメソッドを追加して良い
		/// </summary>
		public void PlayClearSE ()
		{
			SoundPlayer.Instance.PlaySE(SoundPlayer.SE.LEVELUP_SE02, this.gameObject);
		}
	}
}
