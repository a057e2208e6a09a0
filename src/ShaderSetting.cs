using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Sets the global shader values the stage and character shaders read: the background fog,
	/// the background's multiply colour and the characters' ambient colour.
	/// </summary>
	public static class ShaderSetting
	{
		const string BG_FOG_COLOR = "_BGFogColor";
		const string BG_FOG_START = "_BGFogStart";
		const string BG_FOG_END = "_BGFogEnd";
		const string BG_FOG_WEIGHT = "_BGFogWeight";
		const string BG_MUL_COLOR = "_BGMulColor";
		const string CHAR_AMBIENT = "_CharAmbient";

		public static void SetBackGroundFog(Color _color, float _start, float _end, float _weight)
		{
			Shader.SetGlobalColor(BG_FOG_COLOR, _color);
			Shader.SetGlobalFloat(BG_FOG_START, _start);
			Shader.SetGlobalFloat(BG_FOG_END, _end);
			Shader.SetGlobalFloat(BG_FOG_WEIGHT, _weight);
		}

		public static void SetBGMulColor(Color _color)
		{
			Shader.SetGlobalColor(BG_MUL_COLOR, _color);
		}

		public static void SetAmbient(Color _color)
		{
			Shader.SetGlobalColor(CHAR_AMBIENT, _color);
		}
	}
}
