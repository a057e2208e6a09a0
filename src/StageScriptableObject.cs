using UnityEngine;

namespace Saga
{
	/// <summary>
	/// ステージ情報: the fields, background, sky box and effects a battle stage loads, and its
	/// fog, light position and character ambient.
	/// </summary>
	public class StageScriptableObject : ScriptableObject
	{
		public string skyBoxPath = string.Empty;
		public string backGround = string.Empty;
		public string[] fieldPath = new string[0];
		public string[] effects = new string[0];

		public Color fogColor = Color.white;
		public float fogStart;
		public float fogEnd = 60f;
		public float fogWeight = 1f;

		public Color charAmbient = Color.gray;
		public Vector3 lightPosition;
	}
}
