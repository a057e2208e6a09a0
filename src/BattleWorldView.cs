/*
 * Builds and tears down a battle stage under this object's transform from a StageScriptableObject.
 * It swaps the skybox, instantiates the mid and background field prefabs, applies fog and
 * character ambient through ShaderSetting, moves the scene's "MainLight" object and spawns the
 * stage effects. CreateField first clears whatever an earlier call created, so calling it again
 * replaces the stage. The instances live in the fields and effects arrays, and Dispose and the two
 * Remove methods destroy them from there.
 */
using UnityEngine;

namespace Saga
{
	public class BattleWorldView : MonoBehaviour, System.IDisposable
	{
		/// <summary>
		/// Half the width of a mid field piece; it is the x step between mid field pieces placed
		/// after the second.
		/// </summary>
		private const int MID_FIELD_WIDTH = 15;	//中間フィールドの幅30 / 2

		GameObject[] effects;
		/// <summary>
		/// Slot 0 holds the background; mid field pieces fill the slots from 1 upward in stage
		/// order.
		/// </summary>
		GameObject[] fields = new GameObject[4];

		public Transform field
		{
			get { return transform; }
		}

		public void Dispose()
		{
			RemoveField();
			RemoveEffect();
		}

		public void CreateField(StageScriptableObject _stage)
		{
			// フィールドをリムーブ
			RemoveField();
			RemoveEffect();

			// スカイボックスを修正
			string skyBoxPath = _stage.skyBoxPath;
			if(!string.IsNullOrEmpty(skyBoxPath)) {
				var resMaterial = Object.Instantiate(ResourceManager.Instance.Fetch<Material>(skyBoxPath)) as Material;
				if(resMaterial != null) {
					RenderSettings.skybox = resMaterial;
				}
			}

			// Mid pieces start at slot 1 because slot 0 is kept for the background.
			int index = 1;

			//中間フィールドを生成
			foreach(string path in _stage.fieldPath)
			{
				if(string.IsNullOrEmpty(path)) {
					continue;
				}
				// The first two pieces stay at x 0, then each further one steps by 15: index 3
				// gets 15 and index 4 gets 30.
				float xPos = 2 < index ? (index - 2) * MID_FIELD_WIDTH : 0.0f;
				fields[index] = CreateFieldObject(path, xPos);
				index++;
			}

			//背景フィールドを生成
			string backPath = _stage.backGround;
			if(!string.IsNullOrEmpty(backPath)) {
				fields[0] = CreateFieldObject(backPath);
			}
			// フォグを適用
			Color fogCol = _stage.fogColor;
			float fogNear = _stage.fogStart;
			float fogFar = _stage.fogEnd;
			float fogWeight = _stage.fogWeight;
			ShaderSetting.SetBackGroundFog(fogCol, fogNear, fogFar, fogWeight);

			// ライトを配置
			GameObject lightObject = GameObject.Find("MainLight");
			if(lightObject != null) {
				if(_stage.charAmbient != null) {
					ShaderSetting.SetAmbient(_stage.charAmbient);
				}
				lightObject.transform.position = _stage.lightPosition;
			}

			//エフェクトを生成
			if(_stage.effects != null && 0 < _stage.effects.Length) {
				// index is reused as the write position, so empty paths leave no gaps and only the
				// trailing slots stay null.
				index = 0;
				effects = new GameObject[_stage.effects.Length];
				foreach(string path in _stage.effects)
				{
					if(string.IsNullOrEmpty(path)) {
						continue;
					}
					effects[index] = CreateFieldEffect(path);
					index++;
				}
			}
		}

		public void RemoveField()
		{

			for(int loop = 0; loop < fields.Length; ++loop) {
				RemoveObject(fields[loop]);
				// Clearing the slot here is what drops the reference; RemoveObject only nulls its
				// own parameter.
				fields[loop] = null;
			}
		}

		public void RemoveEffect()
		{
			// effects stays null until a stage with at least one effect path has been created.
			if(effects == null) {
				return;
			}
			for(int loop = 0; loop < effects.Length; ++loop) {
				RemoveObject(effects[loop]);
				effects[loop] = null;
			}
		}

		GameObject CreateFieldObject(string _path, float _offset = 0.0f)
		{
			GameObject go = Object.Instantiate(ResourceManager.Instance.Fetch<GameObject>(_path)) as GameObject;
			go.transform.parent = transform;
			// The offset is added to the prefab's own local position rather than replacing it,
			// with a small fixed drop on y.
			go.transform.localPosition += new Vector3(_offset, -0.05f, 0.0f);
			return go;
		}

		GameObject CreateFieldEffect(string _path)
		{
			GameObject go = Object.Instantiate(ResourceManager.Instance.Fetch<GameObject>(_path)) as GameObject;
			go.transform.parent = transform;
			return go;
		}

		void RemoveObject(GameObject obj)
		{
			// Unity's bool conversion also skips objects that were already destroyed.
			if(obj) {
				Destroy(obj);
				obj = null;
			}
		}
	}
}
