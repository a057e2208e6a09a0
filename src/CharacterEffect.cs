/*
 * Drives the colour effects on a character's renderer materials: shader choice by material name,
 * quality and petrification, multiplied and added tint colours, damage and buff flashes, fog
 * weight and timed fades. The tints are kept as bit sets in mulColorStatus and addColorStatus, and
 * each enable or disable updates a set and pushes the resulting colour to the materials. Update
 * advances one timed effect per frame, fade first, then damage, then buff/debuff. OnDamage and
 * OnBuffDebuff are ignored while a fade runs. Awake fills the renderer and material list that
 * SetShader and the colour setters depend on.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Saga
{
	public class CharacterEffect : MonoBehaviour {
		//黒幕カラー状態定数
		public const int MULCOLOR_BLACK_OUT = 0x00000002;
		/// <summary>
		/// Bit flags combined in mulColorStatus. Each key in mulColors is one of these bits.
		/// </summary>
		public const int MULCOLOR_FADE = 0x00000004;
		public const int MULCOLOR_FROZEN = 0x00000010;
		public const int MULCOLOR_SKILL = 0x00000020;
		public const int MULCOLOR_BLACK = 0x00000040;
		public const int MULCOLOR_DEFUALT = 0x00000080;

		//加算カラー状態定数
		private const int ADDCOLOR_BUFF = 0x00000004;
		/// <summary>
		/// Bit flags combined in addColorStatus and used as keys in addColors. BuffDebuff reads
		/// ADDCOLOR_BUFF directly from the table instead of through the status bits.
		/// </summary>
		private const int ADDCOLOR_FROZEN = 0x00000010;
		private const int ADDCOLOR_DEFUALT = 0x00000020;

		//加算状態用
		int addColorStatus = 0;

		/// <summary>
		/// Set in Awake to the first SkinnedMeshRenderer among the children, or else the first
		/// MeshRenderer.
		/// </summary>
		public Renderer skinned = null;
		protected Material[] matList = null;
		/// <summary>
		/// The base shader name for each material, matched to matList by index.
		/// </summary>
		protected string[] shaderList = null;
		/// <summary>
		/// SetMulPriorityColor walks this table and takes the first entry whose bit is set. Awake
		/// overwrites the default entry with the material's own _MulColor when the material has
		/// that property.
		/// </summary>
		public Dictionary<int, Color> mulColors = new Dictionary<int, Color>(){
			{MULCOLOR_BLACK_OUT, new Color(     0.3f,	0.3f,	0.3f, 1.0f)},
			{MULCOLOR_FADE, new Color(			1.0f,	1.0f,	1.0f, 1.0f)},
			{MULCOLOR_FROZEN, new Color(		0.58f,	0.8f,	1.0f, 1.0f)},
			{MULCOLOR_SKILL, new Color(			0.3f,	0.3f,	0.3f, 1.0f)},
			{MULCOLOR_BLACK, new Color(			0.2f,	0.2f,	0.2f, 1.0f)},
			{MULCOLOR_DEFUALT, Color.white}
		};

		//黒幕状態用
		int mulColorStatus = MULCOLOR_DEFUALT;

		public Dictionary<int, Color> addColors = new Dictionary<int, Color>(){
			{ADDCOLOR_BUFF, new Color(			1.0f,	0.74f,	0.0f, 0.6f)},
			{ADDCOLOR_FROZEN, new Color(		0.18f,	0.18f,	0.18f, 1.0f)},
			{ADDCOLOR_DEFUALT, new Color(		0f,	0f,	0f, 0.0f)}
		
		};

		/// <summary>
		/// Petrification mapping. Both crystal shaders fall back to the body stone shader.
		/// </summary>
		static Dictionary<string,string> toStoneShaderName = new Dictionary<string, string>(){
			{"SAGA/Character/BodyShader", "SAGA/Character/BodyStoneShader"},
			{"SAGA/Character/FaceShader", "SAGA/Character/FaceStoneShader"},
			{"SAGA/Character/CrystalShader", "SAGA/Character/BodyStoneShader"},
			{"SAGA/Character/TransparentCrystalShader", "SAGA/Character/BodyStoneShader"}
		};
		/// <summary>
		/// The low-quality table also has keys for the stone shaders, so SetShader can apply both
		/// lookups one after the other.
		/// </summary>
		static Dictionary<string,string> toLowShaderName = new Dictionary<string, string>(){
			{"SAGA/Character/BodyShader", "SAGA/Character/BodyLowShader"},
			{"SAGA/Character/BodyStoneShader", "SAGA/Character/BodyLowStoneShader"},
			{"SAGA/Character/FaceShader", "SAGA/Character/FaceLowShader"},
			{"SAGA/Character/FaceStoneShader", "SAGA/Character/FaceLowStoneShader"},
			{"SAGA/Character/CrystalShader", "SAGA/Character/CrystalLowShader"},
			{"SAGA/Character/TransparentCrystalShader", "SAGA/Character/TransparentCrystalLowShader"}
		};

		/// <summary>
		/// ダメージエフェクト最大値(白飛び防止)
		/// </summary>
		static float DAMAGE_EFFECT_MAX = 0.65f;

		/// <summary>
		/// ダメージ用、クリティカル用、バフ用構造体
		/// </summary>
		struct DamageParams{
			public bool enable;
			public float timer;
	        public float lifetime { get; private set; }
			
			public DamageParams(float _lifetime) : this(){
				enable = false;
				timer = 0.0f;
				lifetime = _lifetime;
			}
		}
		/// <summary>
		/// Each of these effects runs for 0.15 seconds of accumulated frame time.
		/// </summary>
		DamageParams damage = new DamageParams(0.15f);
		DamageParams buffdebuff = new DamageParams(0.15f);
		DamageParams critical = new DamageParams(0.15f);

		/// <summary>
		/// フェードデリゲート
		/// </summary>
		delegate bool FadeDelegate();

		/// <summary>
		/// フェード用構造体
		/// </summary>
		struct FadeParams{
			public bool enable;
			public float duration;
			public float timer;
			public FadeDelegate main;
			public System.Action callBack;
			public float alpha;
		};
		/// <summary>
		/// Holds the active fade. Fade calls main once per frame, and main returns true when the
		/// fade has finished.
		/// </summary>
		FadeParams fadeParams = new FadeParams();

		protected virtual void Awake(){
			skinned = GetComponentInChildren<SkinnedMeshRenderer>();
			if(skinned == null)
			{
				skinned = GetComponentInChildren<MeshRenderer>();
			}
			// Shaders are chosen from the material names. trans_crystal is tested before crystal
			// because any name containing the former also contains the latter.
			if (skinned.material != null){
				matList = skinned.materials;
				shaderList = new string[matList.Length];
				for (int i = 0; i < matList.Length; i++) {
					if (0 <= matList[i].name.IndexOf("trans_crystal")) {
						shaderList[i] = "SAGA/Character/TransparentCrystalShader";
					} else if (0 <= matList[i].name.IndexOf("crystal")) {
						shaderList[i] = "SAGA/Character/CrystalShader";
					} else if (0 <= matList[i].name.IndexOf("face")) {
						shaderList[i] = "SAGA/Character/FaceShader";
					} else {
						shaderList[i] = "SAGA/Character/BodyShader";
					}
				}
				// Applies the base shaders at the current quality before the default tint is read.
				SetShader(false);
				if(skinned.material.HasProperty("_MulColor")){
					// Captures the material's own tint as the default, so DefualtColor restores
					// that tint instead of white.
					mulColors[MULCOLOR_DEFUALT] = skinned.material.GetColor("_MulColor");
				}
			}
		}

		public void SetShader(bool _isPertification = false) {
			// A quality of 0 or below selects the low variants.
			int quality = PerformanceSetting.GetQuality();

			for (int i = 0; i < matList.Length; i++) {
				string shaderName = shaderList[i];

				// For example, CrystalShader when petrified becomes BodyStoneShader, and at low
				// quality that then becomes BodyLowStoneShader.
				if (_isPertification) {
					shaderName = toStoneShaderName[shaderName];
				}

				if (quality <= 0) {
					shaderName = toLowShaderName[shaderName];
				}

				matList[i].shader = Shader.Find(shaderName);
			}
		}

		void Update(){
			// One timed effect advances per frame. A damage flash pauses while a fade runs, and a
			// buff flash pauses while a damage flash runs.
			if (fadeParams.enable){
				Fade();
			}else if (damage.enable){
				Damage();
			}else if (buffdebuff.enable){
				BuffDebuff();
			}
		}

		// ========================================
		//	色の設定関数
		// ========================================
		private void EnableMulColorStatus(int _state){
			// Bits accumulate, so several tint states can be on at once. SetMulPriorityColor
			// decides which colour is shown.
			mulColorStatus |= _state;
			SetMulPriorityColor();
		}
		private void DisableMulColorStatus(int _state){
			mulColorStatus &= ~_state;
			SetMulPriorityColor();
		}
		private void EnableAddColorStatus(int _state){
			addColorStatus |= _state;
			SetAddPriorityColor();
		}
		private void DisableAddColorStatus(int _state){
			addColorStatus &= ~_state;
			SetAddPriorityColor();
		}

		//カラー重み付け
		private void SetMulPriorityColor(){
			// Starts from the default colour and takes the first table entry whose bit is set in
			// the status.
			Color _mulColor = mulColors[MULCOLOR_DEFUALT];
			foreach(KeyValuePair<int,Color> pair in mulColors){
				if ( (mulColorStatus & pair.Key) == pair.Key ){
					_mulColor = pair.Value;
					break;
				}
			}
			SetMulColor(_mulColor);
		}
		//黒幕色の設定
		private void SetMulColor(Color _color){
			// Checks only the first material for the property, then writes the colour to all
			// materials.
			if(!skinned.material.HasProperty("_MulColor")){
				return;
			}
			if (skinned.materials != null && skinned.materials.Length > 0){
				foreach(Material material in skinned.materials)
				{
					material.SetColor("_MulColor", _color);
				}
			}
		}

		//加算カラー重み付け
		private void SetAddPriorityColor(){
			Color _addColor = addColors[ADDCOLOR_DEFUALT];
			foreach(KeyValuePair<int,Color> pair in addColors){
				if ( (addColorStatus & pair.Key) == pair.Key ){
					_addColor = pair.Value;
					break;
				}
				_addColor = pair.Value;
			}
			SetAddColor(_addColor);
		}

		//加算色の設定
		private void SetAddColor(Color _color){
			if(!skinned.material.HasProperty("_AddColor")){
				return;
			}
			if (skinned.materials != null && skinned.materials.Length > 0){
				foreach(Material material in skinned.materials)
				{
					material.SetColor("_AddColor", _color);
				}
			}
		}

		// ダメージエフェクト
		private void SetDamageEffect(float _power){
			if (skinned.materials != null && skinned.materials.Length > 0){
				foreach(Material material in skinned.materials)
				{
					// Each material is checked separately here, unlike in the colour setters.
					if (material.HasProperty("_DamageEffect")){
						material.SetFloat("_DamageEffect", _power);
					}
				}

			}
		}

		// フォグの掛かり具合を設定
		private void SetFogWeight(float _fog){
			if(!skinned.material.HasProperty("_Fog")){
				return;
			}
			if (skinned.materials != null && skinned.materials.Length > 0)
			{
				foreach (Material material in skinned.materials)
				{
					material.SetFloat("_Fog", _fog);
				}
			}
		}

		// =====================================
		//	表示処理関数
		// =====================================
		public void OnBlackOut(int _state){
			EnableMulColorStatus(_state);
		}

		public void OnBlackOutEnd(int _state){
			DisableMulColorStatus(_state);
		}

		//凍結状態の描画
		public void OnFrozen(){
			EnableMulColorStatus(MULCOLOR_FROZEN);
			EnableAddColorStatus(ADDCOLOR_FROZEN);
		}

		public void OnFrozenEnd(){
			DisableMulColorStatus(MULCOLOR_FROZEN);
			DisableAddColorStatus(ADDCOLOR_FROZEN);
		}

		//色を戻す
		public void DefualtColor(){
			//色を戻す。
			mulColorStatus = MULCOLOR_DEFUALT;
			SetMulPriorityColor();
		}

		//ダメージ
		public void OnDamage(){
			if (fadeParams.enable){return;}
			damage.enable = true;
			damage.timer = 0.0f;
		}
		private void Damage(){
			//演出の消える時間。0 〜 1にして、ダメージエフェクトの途中はMAXに固定。後でダメージエフェクトをゼロにする
			float power = 1.0f - Mathf.Pow(damage.timer, 2.0f);
			if (power <= 0.0f || damage.lifetime <= damage.timer){
				power = 0.0f;
				Damaged();
			}else if(DAMAGE_EFFECT_MAX < power){
				power = DAMAGE_EFFECT_MAX;
			}
			SetDamageEffect( power );
			damage.timer += Time.deltaTime;
		}
		private void Damaged(){
			//事前に0.0に初期化されている。
			damage.enable = false;
		}


		//バフ デバフ
		public void OnBuffDebuff(){
			if (fadeParams.enable){return;}
			buffdebuff.enable = true;
			buffdebuff.timer = 0.0f;
		}
		private void BuffDebuff(){
			// Fades the buff colour linearly over the lifetime. For example, at timer 0.075 of
			// 0.15, power is 0.5 and all four channels of the buff colour, alpha included, are
			// halved.
			float power = 1.0f - buffdebuff.timer / buffdebuff.lifetime;
			
			if ( power <= 0.0f ) { power = 0.0f; }
			
			Color color = addColors[ADDCOLOR_BUFF] * power;
			SetAddColor(color);

			buffdebuff.timer += Time.deltaTime;
			
			if (buffdebuff.lifetime <= buffdebuff.timer){
				BuffDebuffed();
			}
		}
		private void BuffDebuffed(){
			// Writes the transparent black add colour directly, without going through
			// addColorStatus.
			SetAddColor( addColors[ADDCOLOR_DEFUALT] );
			buffdebuff.enable = false;
		}

		//フォグ具合を設定
		public void OnApplyFog(float _rate){
			// Clamps the rate to the range 0 to 1 before writing _Fog.
			if (_rate < 0.0f){
				_rate = 0.0f;
			}else if (1.0f < _rate){
				_rate = 1.0f;
			}
			SetFogWeight(_rate);
		}

		// =====================================
		//	フェードイン。フェードアウトモジュール
		// =====================================
		void OnFade(float _duration, FadeDelegate _main, System.Action _callback = null){
			fadeParams.enable = true;
			fadeParams.duration = _duration;
			fadeParams.main = _main;
			fadeParams.callBack = _callback;
			fadeParams.timer = 0.0f;

			// Sets the fade tint bit when the fade starts. Faded clears it.
			EnableMulColorStatus(MULCOLOR_FADE);
		}
		void Fade(){
			//関数ポインターがTRUEの時、FadeMain処理終了
			if ( fadeParams.main() == false){
				return;
			}
			Faded();
		}

		void Faded(){
			fadeParams.enable = false;
			// The callback is cleared before it runs, so it runs only once.
			System.Action callBack = fadeParams.callBack;
			fadeParams.callBack = null;
			fadeParams.main = null;

			DisableMulColorStatus(MULCOLOR_FADE);
			if (callBack != null){
				callBack();
			}
		}

		// =====================================
		//	フェードイン
		// =====================================
		public void OnFadeIn(float _duration, System.Action _callback = null){
			OnFade(_duration, ()=>{
				fadeParams.timer += Time.deltaTime;
				// alpha grows as timer divided by duration. For example, a duration of 0.5 and a
				// timer of 0.25 give 0.5, which is written as the alpha of a white multiply
				// colour.
				float alpha = Mathf.Max (0.0f, fadeParams.timer / fadeParams.duration);

				Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f * alpha);
				SetMulColor(color);

				if (fadeParams.timer < fadeParams.duration){
					return false;
				}
				return true;
			}, _callback);
		}

		// =====================================
		//	フェードホワイト
		// =====================================
		public void OnFadeWhite(float _duration, System.Action _callback = null){
			OnFade(_duration, ()=>{
				fadeParams.timer += Time.deltaTime;
				float alpha = Mathf.Max (0.0f, fadeParams.timer / fadeParams.duration);
				// Ramps the add colour from black to white at full alpha.
				Color color = new Color(1.0f*alpha, 1.0f*alpha, 1.0f*alpha, 1.0f);
				SetAddColor(color);
					
				if (fadeParams.timer < fadeParams.duration){
					return false;
				}
				return true;
			}, _callback);
		}

		public void OnFadeWhiteEnd(){
			// Ends a white fade early. It clears the fade state, runs any pending callback once,
			// and resets the add colour to opaque black.
			fadeParams.enable = false;
			DisableMulColorStatus(MULCOLOR_FADE);
			if (fadeParams.callBack != null){
				fadeParams.callBack();
				fadeParams.callBack = null;
			}
			fadeParams.main = null;
			SetAddColor(Color.black);
		}

		// =====================================
		//	フェードアウト
		// =====================================
		public void OnFadeOut(float _duration, System.Action _callback = null){
			OnFade(_duration, ()=>{
				fadeParams.timer += Time.deltaTime;
				// alpha falls from 1 to 0 and stays at 0 once the timer passes the duration.
				float alpha = 1.0f - Mathf.Min(1.0f, fadeParams.timer / fadeParams.duration);

				Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f * alpha);
				SetMulColor(color);

				if (fadeParams.timer < fadeParams.duration){
					return false;
				}
				return true;
			}, _callback);
		}
	}
}
