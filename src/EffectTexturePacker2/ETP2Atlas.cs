/*
 * Declares an empty ScriptableObject asset type with no members of its own.
 */
using UnityEngine;

namespace EffectTexturePacker2
{
public class ETP2Atlas : ScriptableObject
{

}
}
