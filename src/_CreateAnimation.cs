/*
 * Scene helper that sets the onWin trigger on every listed character, whatever name is passed, and
 * sets the named trigger on the main camera's Animator. OnTrinity also spawns an ultimate effect
 * chosen by ultimateType, placed at ultimatePos.
 */
using UnityEngine;
using Saga;

public class _CreateAnimation : MonoBehaviour {

	public CharacterBaseView [] charas;
	public GameObject mainCamera;
	public Vector3 ultimatePos;

	public string ultimateType = "FFM";

	// Use this for initialization
	void Start () {
		float te = Vector3.Angle(mainCamera.transform.position , gameObject.transform.Find ("chr101_1").transform.position);
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void StartAnimation(string _animName) {
		for(int i = 0;i<charas.Length;i++) {
			var an = charas[i].GetComponent<Animator>();
			an.SetTrigger("onWin");
		}
		mainCamera.GetComponent<Animator>().SetTrigger(_animName);
	}

	public void OnWin() {
		StartAnimation("onWin");
	}
	
	public void OnWin2() {
		StartAnimation("onWin2");
	}
	
	public void OnTrinity() {
		StartAnimation("onTrinity");
		// With the default FFM, the path is Additional/Effects/ultimate_FFM.
		var res = "Additional/Effects/ultimate_"+ultimateType;
        var obj = EffectManager.Instance.Get(res);
		if(obj != null) {
			obj.transform.position = ultimatePos;
		}
		
	}
}
