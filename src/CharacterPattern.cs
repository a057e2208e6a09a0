/*
 * Applies one of a serialized set of textures as the main texture of a skinned mesh, writing to
 * material 0 or 1 depending on what material 0 currently shows.
 */
using System;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// キャラクターホームのマテリアルパターン
	/// </summary>
	public class CharacterPattern : MonoBehaviour
	{
		[SerializeField]
		private Texture[] texturePatterns;
		[SerializeField]
		private SkinnedMeshRenderer skinnedMesh;

		public void SetPattern(int _pattern)
		{
			// Pattern indexes at or past the array length are ignored.
			if( _pattern >= texturePatterns.Length ){ return; }
			var tex = this.skinnedMesh.materials[ 0 ].GetTexture( "_MainTex" );
			if( tex == null ){
				this.skinnedMesh.materials[ 0 ].SetTexture( "_MainTex", this.texturePatterns[ _pattern ] );
			}else{
				// Example: if material 0's texture name contains "face", the pattern goes to
				// material 1; otherwise it replaces material 0's texture.
				int mesh = 1 ;
				// faceというテクスチャ名が入っていたらface以外のテクスチャセットする
				if( !tex.name.Contains( "face" ) ){
					mesh = 0 ;
				}
				if( mesh < this.skinnedMesh.materials.Length ){
					this.skinnedMesh.materials[ mesh ].SetTexture( "_MainTex", this.texturePatterns[ _pattern ] );
				}
			}
		}
	}
}
