/*
 * Asset data holding a 2D position and a background image path, with no logic.
 */
using UnityEngine;

namespace Saga
{
    public class CharacterIllustrationScriptableObject : ScriptableObject
    {
        public Vector2 position;
        public string backgroundImagePath;
    }
}
