/*
 * Lazily creates one persistent PerformanceMonitor object and offers a leveled cleanup routine,
 * GC. A memory-warning message runs it at the middle level. The low level only collects once. The
 * other levels also unload unused assets, and the scene-change level first unloads everything the
 * resource manager holds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Saga;

namespace Saga
{
// パフォーマンスの管理用
public class PerformanceMonitor : MonoBehaviour
{

	#region 非公開解放更新レベル
	public static int GC_LEVEL_LOW = 1;
	public static int GC_LEVEL_MIDDLE = 2;
	public static int GC_LEVEL_HIGH = 3;
	
	public static int GC_LEVEL_CHANGE_SCENE = 10;
	#endregion

	#region singleton

	private static PerformanceMonitor instance;

	public static PerformanceMonitor Instance
	{
		get
		{
			// The first access builds a new GameObject and marks it DontDestroyOnLoad, so the same
			// instance survives scene loads.
			if (instance == null)
			{
				GameObject go = new GameObject();
				go.name = "PerformanceMonitor";
				instance = go.AddComponent<PerformanceMonitor>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}
	#endregion singleton

	public void Initialize()
	{
	}

	void Awake()
	{
	}

	// Update is called once per frame
	void Update () {
	}

	#region Memory Warning Callback
	/// <summary>
	/// DidReceiveMemoryWarning message from Objective-C.
	/// </summary>
	/// <param name="message">Description of Memory warning.</param>
	public void DidReceiveMemoryWarning( string message )
	{
		GC(GC_LEVEL_MIDDLE);
	}
	#endregion
	
	#region GC
	/// <summary>
	/// ガーベージコレクションを使ってアプリのパフォーマンスを軽くする
	/// ゲーム中は使わない方が良い
	/// むしろ、リリース前に使いたい
	/// </summary>
	/// <param name="_gcLevel">ガーベージコレクションの実行レベル</param>
	public void GC(int _gcLevel)
	{
		/****************************************/
		// すべて実行する
		/****************************************/
		System.GC.Collect();
		
		/****************************************/
		// レベル識別で実行結果変更する
		/****************************************/
		if (_gcLevel == GC_LEVEL_LOW)
		{
			return;
		}
		else if (_gcLevel == GC_LEVEL_CHANGE_SCENE)
		{
			Saga.ResourceManager.Instance.UnloadAll();
		}
		
		Resources.UnloadUnusedAssets ();
		/****************************************/
		// すべて実行する
		/****************************************/
		if (_gcLevel == GC_LEVEL_MIDDLE)
		{
			System.GC.Collect();
		}
		else
		{
			// Any level other than middle (high, scene change or an unlisted value) waits for
			// finalizers before the last collect, so objects released by finalizers are reclaimed
			// as well.
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
		}
	}
	#endregion GC
}
}
