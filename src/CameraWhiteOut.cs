/*
 * Each frame, copies color onto the image and keeps the image's object active while the color is
 * anything but fully clear, and hides it when the color is clear. SetEnable deactivates the
 * Canvas/WhiteOut object if it exists and stops this component's updates.
 */
using UnityEngine;

public class CameraWhiteOut : MonoBehaviour {
	
	public UnityEngine.UI.Image image;

	public Color color;
	
	// Use this for initialization
	void Start () {
	
	}

    public void SetEnable(bool _isEnbale)
    {
        GameObject obj = GameObject.Find("Canvas/WhiteOut");
        if (obj != null) {
            obj.gameObject.SetActive(false);
        }
        enabled = false;
    }

	//
	// Update()メソッド
	// 引数:なし
	// 戻値:なし
	// 概要:フレーム毎の処理
	public void Update () {
		
		// Without an assigned image the component does nothing.
		if( image == null ) {
			return;
		}
		
		if( Color.clear != color ) {
            image.color = color;
			if (!image.gameObject.activeSelf) {
                image.gameObject.SetActive(true);
			}
        } else if (image.gameObject.activeSelf) {
            image.gameObject.SetActive(false);
        }		
	}
}
