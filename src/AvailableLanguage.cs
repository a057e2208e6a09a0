/*
 * Serializable record that pairs a locale code and numeric id with a font path and the Unity
 * SystemLanguage values it covers, all set by the constructor.
 */
namespace Saga
{
    using UnityEngine;
    using System.Collections.Generic;


    [System.Serializable]
    public class AvailableLanguage
    {
        public string localeCode;
        public int localeId;
        public string fontPath;

        public List<SystemLanguage> systemLanguage;

        public AvailableLanguage(string code, int id, string font, List<SystemLanguage> sl)
        {
            localeCode = code;
            localeId = id;
            fontPath = font;
            systemLanguage = sl;
        }
    }
}
