/*
 * Plays a gacha result effect whose UI steps through each entry of a JSON result list. Before the
 * first run, PreLoad caches a 3D model for each distinct character id found in entries of type 4,
 * hiding each actor once it is ready, and then marks the instance as preloaded. EffectionCroutine
 * runs that preload and the base pre-effect when needed, then yields every step of
 * GachaEffectionUI.Effect for each result entry in order. PreEffect and PostEffect move the render
 * camera by the same offset in opposite directions, so each PreEffect needs a matching PostEffect
 * to put the camera back.
 */
using UnityEngine;
using Saga.Characters;
using System.Collections;
using System.Collections.Generic;

namespace Saga 
{
public class CharacterEffectionGacha : CharacterEffectionCore {
	/// <summary>
	/// Set only at the end of PreLoad; while it is false, EffectionCroutine preloads first and
	/// PreEffect skips the base pre-effect.
	/// </summary>
	bool preLoaded = false;
	SimpleJSON.JSONNode result = null;
	public bool isCached = false;

	public CharacterEffectionGacha( 
		int _characterId,
		Camera _currentCamera,
		GameObject _uiPrefab,
		SimpleJSON.JSONNode _result
	) : base( _characterId, _currentCamera, _uiPrefab )
	{
		result = _result;
	}

	public override IEnumerable EffectionCroutine( CharacterEffection _effection, GameObject uiInstance )
	{
		if(!preLoaded)
		{
			//NGUIのRender Cameraを有効化し、3Dモデルを表示する
			foreach( var _ in PreLoad( _effection ) )
				yield return _;

			// This calls the base pre-effect directly, so the camera offset added by this class's
			// PreEffect is not applied on this path.
			base.PreEffect( _effection, uiInstance );
		}

		//UIの親を探す
		GachaEffectionUI effectionUI = uiInstance.GetComponent<GachaEffectionUI>();
		foreach( SimpleJSON.JSONNode res in result.Childs )
		{
			foreach( var ienum in effectionUI.Effect( _effection, res ))
			{
				yield return ienum;
			}

		}
	}

	public IEnumerable PreLoad( CharacterEffection _effection )
	{
		List<int> cachedList = new List<int>();
		Actor act = null;

		foreach ( SimpleJSON.JSONNode _res in result.Childs )
		{
			// swf作成でのギリギリの変更、確認の時間がなくアイテムが1枠余裕が生まれました
			// cutin_effect は必要なかったので type:4 でキャラ用3Dモデルを取得している名残
			// keyにstarが含まれていれば星数を指定
			if( _res["type"].AsInt != 4 ) continue;

			// Clearing act is what makes the wait loop below block until this entry's cache
			// callback fires; otherwise it would exit at once on the previous actor.
			if(act != null)
			{
				_effection.SetActorActive( act, false );
				act = null;
			}

			int cid = _res["id"].AsInt;
			// A duplicate id is loaded only once; later entries with the same id are skipped.
			if(!cachedList.Contains(cid))
			{
				Character tempChara = GameManager.Instance.charactersHolder.Get(cid);
				// The entry's "star" value wins; without that key the character's initStar is
				// used, for example an entry with star 5 builds a five-star model.
				int star = 1;
				if(_res.ContainsKey("star"))
				{
					star = _res["star"].AsInt;
				}
				else
				{
					star = tempChara.initStar;
				}				
				Character chara = Character.CreateFor3DModel( cid, star ,tempChara.initStar);
				_effection.CacheCharacter( chara, _act => {
					act = _act;
				});
				cachedList.Add(cid);
				while (act == null) yield return null;
				// The cached actor stays hidden until the effect UI shows it.
				_effection.SetActorActive( act, false );
			}
		}
		preLoaded = true;
	}

	public override void PreEffect( CharacterEffection _effection, GameObject uiInstance )
	{
		if(preLoaded)
		{
			base.PreEffect( _effection, uiInstance );
		}
		//UIしかないのでちゃんと保証する
		_effection.effectionRenderCamera.transform.position += new Vector3(0, 0.6f, -1);
	}

	public override void PostEffect( CharacterEffection _effection, GameObject uiInstance )
	{
		// Reverses the offset added in PreEffect, e.g. a camera at (0,1,5) goes to (0,1.6,4) and
		// back to (0,1,5).
		_effection.effectionRenderCamera.transform.position -= new Vector3(0, 0.6f, -1);
	}
}
}
