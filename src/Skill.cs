using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// One skill of a character or an equipment: its id, level and type, its name from the skill
	/// texts, and its parameters (the sequences a battle plays), loaded from the skill's asset.
	/// isReady turns true once the load has finished, whether or not a param was found.
	/// </summary>
	public class Skill
	{
		/// <summary>
		/// スキルパラメータのパス
		/// </summary>
		public const string SKILL_PARAM_PATH = "Additional/Skills/skill_{0}";

		public int skillId { get; private set; }
		public int skillLevel { get; private set; }
		public SkillConst.Type skillType { get; private set; }
		public string skillName { get; private set; }
		/// <summary>
		/// A copy of the loaded asset, so a battle's changes to its sequences stay with this skill.
		/// </summary>
		public SkillParam param { get; private set; }
		public bool isReady { get; private set; }

		/// <summary>
		/// The motion an auto skill plays; ACTION until the param is loaded.
		/// </summary>
		public SkillConst.AnimType animType
		{
			get { return param != null ? param.animType : SkillConst.AnimType.ACTION; }
		}

		/// <summary>
		/// Chance in percent (0-100) that an auto skill fires on its cycle; 0 until the param is
		/// loaded.
		/// </summary>
		public float skillRate
		{
			get { return param != null ? param.rate : 0f; }
		}

		/// <summary>
		/// Sets the skill and loads its param again. Until the load has finished isReady is false
		/// and param is null.
		/// </summary>
		public void SkillUpdate(int _skillId, int _skillLevel, SkillConst.Type _skillType)
		{
			skillId = _skillId;
			skillLevel = _skillLevel;
			skillType = _skillType;
			skillName = GetSkillName(_skillId);
			param = null;
			isReady = false;

			string path = GetSkillParamPath(_skillId);
			// A skill without an asset is ready at once, with no param.
			if (!Singleton<ResourceManager>.Instance.IsExist(path)) {
				isReady = true;
				return;
			}
			Dictionary<string, AssetType> paths = new Dictionary<string, AssetType>() { { path, AssetType.COMMON } };
			Singleton<ResourceManager>.Instance.GetAssetBundle(paths, false, (string[] _paths) => {
				// A later update for another id wins; a late load of the old id is dropped.
				if (skillId != _skillId) {
					return;
				}
				SkillParam asset = Singleton<ResourceManager>.Instance.Fetch<SkillParam>(path);
				param = asset != null ? asset.Clone() : null;
				isReady = true;
			});
		}

		/// <summary>
		/// The effect prefabs the skill's sequences show, for preloading; null without a param.
		/// </summary>
		public List<string> GetEffectPath()
		{
			if (param == null) {
				return null;
			}
			List<string> paths = new List<string>();
			foreach (SkillSequence seq in param.sequences) {
				string path = seq.GetEffectPath();
				if (!string.IsNullOrEmpty(path) && !paths.Contains(path)) {
					paths.Add(path);
				}
			}
			return paths;
		}

		public static string GetSkillParamPath(int _skillId)
		{
			return string.Format(SKILL_PARAM_PATH, _skillId);
		}

		/// <summary>
		/// The name from the action skill texts, else from the auto skill texts.
		/// </summary>
		public static string GetSkillName(int _skillId)
		{
			return GetSkillText("skill_name_", _skillId);
		}

		public static string GetSkillDetail(int _skillId)
		{
			return GetSkillText("skill_detail_", _skillId);
		}

		/// <summary>
		/// The auto skill's description with its level put in for {level}.
		/// </summary>
		public static string GetAutoSkillDetail(int _skillId, int _skillLevel)
		{
			Dictionary<string, string> replaces = new Dictionary<string, string>() { { "level", _skillLevel.ToString() } };
			return I18n.Instance.t("skill_detail_" + _skillId, replaces, "skills_auto");
		}

		/// <summary>
		/// I18n returns the key itself when it is missing, so an unchanged result means the id is
		/// not an action skill and the auto skill table is tried.
		/// </summary>
		static string GetSkillText(string _prefix, int _skillId)
		{
			string key = _prefix + _skillId;
			string text = I18n.Instance.t(key, "skills");
			if (text == key) {
				text = I18n.Instance.t(key, "skills_auto");
			}
			return text;
		}

		public static string GetSkillIconAssetPath(int _skillId)
		{
			return string.Format(SkillConst.SKILL_ICON_PATH, _skillId);
		}

		public static string GetSkillIconAssetName(int _skillId)
		{
			string path = GetSkillIconAssetPath(_skillId);
			return path.Substring(path.LastIndexOf('/') + 1);
		}

		/// <summary>
		/// The sprite's name inside the icon sheet.
		/// </summary>
		public static string GetSkillIconResName(int _skillId)
		{
			return GetSkillIconAssetName(_skillId);
		}

		/// <summary>
		/// Loads the icon sheet and sets the skill's sprite on _image, then calls _callback. The
		/// sprite is left as it was when the sheet has none for the id.
		/// </summary>
		public static void GetSkillIconSprite(Image _image, int _skillId, Action _callback = null)
		{
			string path = GetSkillIconAssetPath(_skillId);
			string assetName = GetSkillIconAssetName(_skillId);
			string resName = GetSkillIconResName(_skillId);
			Singleton<ResourceManager>.Instance.GetAssetBundle(path, AssetType.SPRITESHEET, false, (asset) => {
				UnityEngine.Object[] sprites = Singleton<ResourceManager>.Instance.FetchWithSubAssets<Sprite>(path, assetName);
				if (sprites != null && _image != null) {
					UnityEngine.Object target = Array.Find<UnityEngine.Object>(sprites, (UnityEngine.Object item) => {
						return item != null && item.name == resName;
					});
					if (target != null) {
						_image.sprite = (Sprite)target;
					}
				}
				if (_callback != null) {
					_callback();
				}
			});
		}
	}
}
