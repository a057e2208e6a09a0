using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// 対応言語マスター: the asset (Localized/AvailableLanguageMasterData*) listing the languages
	/// the client offers, read by I18n at start.
	/// </summary>
	public class AvailableLanguageMasterData : ScriptableObject
	{
		public List<AvailableLanguage> availableLanguage = new List<AvailableLanguage>();
	}
}
