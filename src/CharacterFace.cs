/*
 * Swaps the main texture of one material on a character model to show expressions and blinking.
 * Awake starts the blink loop, caches the body renderer's materials and requests the NORMAL state.
 * AnimateFace loops for the component's lifetime, closing and reopening the eyes while enableBlink
 * is true. SetFaceState stops that loop, applies the texture for the requested state, and restarts
 * the loop only in its default branch. Every texture change goes through SetTexture, which writes
 * into the cached material array and hands it back to the renderer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Saga;

namespace Saga
{
	/// <summary>
	/// キャラクターホームの表情を動かす
	/// </summary>
	public class CharacterFace : MonoBehaviour
	{
        /** 各テクスチャ */
        [SerializeField]
		protected GameObject			body = null;			// ボディー
        [SerializeField]
		protected Texture				face = null;			// 普通の瞬き
        [SerializeField]
		protected Texture				face1 = null;			// 目瞑り
        [SerializeField]
		protected Texture				face2 = null;			// 怒
        [SerializeField]
		protected Texture				face3 = null;			// 恥
        [SerializeField]
		protected Texture				face4 = null;			// 笑
        /// <summary>
        /// Index into the renderer's material array whose main texture is swapped; SetTexture
        /// indexes with it unchecked, so it must be below the material count.
        /// </summary>
        [SerializeField]
		protected int					faceMatNo = 1;			// 表情のマテリアルNo

		/// <summary>
		/// Cached in Awake from body; matList stays null when body has no Renderer, which turns
		/// every SetTexture call into a no-op.
		/// </summary>
		protected Renderer				charRenderer;
		protected Material[]			matList;

		// 通常状態でのコルーチン参照用
		private Coroutine				normalCoroutine = null;

		// 現在の表情状態
		private CharacterConst.Face		faceStat;

		// まばたきするかどうか
		private Boolean					enableBlink		= true;

		/** プロパティ */
		public GameObject Body
		{
			set{ this.body = value ;}
		}
		public Texture Face
		{
			set{ this.face = value ;}
		}
		public Texture Face1
		{
			set{ this.face1	 = value ;}
		}
		public Texture Face2
		{
			set{ this.face2 = value ;}
		}
		public Texture Face3
		{
			set{ this.face3 = value ;}
		}
		public Texture Face4
		{
			set{ this.face4 = value ;}
		}
		public int FaceMatNo
		{
			set{ this.faceMatNo = value ;}
		}

		/** static変数 */
		// テクスチャを取得するタグ名
		private static string	MAIN_TEX = "_MainTex";


		/** 生成時に呼ばれる(Start()前に呼び出しておく) */
		void Awake()
		{
			// 表情の更新
			normalCoroutine = StartCoroutine(AnimateFace());		// 瞬き待機をして瞬き
			// body must already be assigned when Awake runs; setting Body afterwards does not
			// re-read the renderer.
			charRenderer = body.GetComponent<Renderer>();
			if(charRenderer != null){
	        	matList = charRenderer.materials;
			}
	        // If NORMAL equals faceStat's default value, this call returns early and the loop
	        // started above keeps running; otherwise it stops that loop and starts a fresh one.
	        SetFaceState(CharacterConst.Face.NORMAL);
		}

		/** 作成直後に呼ばれる(未使用) */
		protected void Start()
		{
		}

		/** 毎更新ごとに呼ばれる(未使用) */
		protected void Update()
		{
		}


		/* 通常状態での表情の変更
		 */
		private IEnumerator AnimateFace()
		{
			// Runs until StopCoroutine or the component stops; one cycle is 2.4 s open plus 0.08 s
			// closed, so 2.48 s, in scaled time.
			while(true)
			{
				yield return new WaitForSeconds( 2.4f ); 	// リアルタイム->通常経過時間依存

				// 目つむり
				if(enableBlink){ SetTexture(face1); }
		    	// The closed-eye texture stays for this 0.08 s before the open face is restored.
		    	yield return new WaitForSeconds( 0.08f ); 	// リアルタイム->通常経過時間依存

				// 目戻し
				if(enableBlink){ SetTexture(face); }
			}
		}


		/* マテリアルのテクスチャを変更
		 * @param _tex セットするテクスチャ
		 */
		private void SetTexture( Texture _tex )
		{
			// A null texture (an unassigned slot) or an uncached material array leaves the current
			// look unchanged.
			if( _tex == null ||
				matList == null
			){ return ; }
			matList[ faceMatNo ].SetTexture( MAIN_TEX, _tex );
			// Renderer.materials hands out a copy of the array, so the edited array must be
			// assigned back for the change to show.
			charRenderer.materials = matList;
		}


		/* まばたきを有効にする
		 * @param _enable trueなら有効
		 */
		public void EnableBlink( Boolean _enable )
		{
			// Read at each step of the running loop, so the change applies from the next blink
			// without restarting the coroutine.
			this.enableBlink = _enable;
		}


		/** 指定した表情に変更する
		* @param _face 表情状態
		*/
		public void SetFaceState( CharacterConst.Face _face )
		{
			// 同じだったら何もしない
			if( _face == faceStat ){ return; }

			// 通常は瞬き待機中の可能性があるので、コルーチンを止めておく
			if( normalCoroutine != null ){
				// Stops a pending blink so it cannot overwrite the expression texture set below.
				StopCoroutine( normalCoroutine );
				normalCoroutine = null;
			}

			// 現在の表情
			switch( _face ){
			// NONE shows the open face but leaves the blink loop stopped.
			case CharacterConst.Face.NONE:	// なし
				SetTexture( face ); break;
			case CharacterConst.Face.ANGLY:	// 怒り
				SetTexture( face2 ); break;
			case CharacterConst.Face.SAD:	// 悲しみ
				SetTexture( face3 ); break;
			case CharacterConst.Face.GLAD:	// 喜び
				SetTexture( face4 ); break;
			// NORMAL and any other value restore the open face and restart blinking; the first
			// blink then comes 2.4 s later.
			default:						// その他（通常）
				SetTexture( face ); // 一応
				normalCoroutine = StartCoroutine( AnimateFace() );
				break;
			}

			// 設定した表情に
			faceStat = _face;
		}

	}
}
