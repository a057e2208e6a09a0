using UnityEngine;

namespace Saga
{
    /// <summary>
    /// The blacksmith's result effect for an equipment.
    /// </summary>
    public class BlacksmithEffectUIView : MonoBehaviour
    {
        /// <summary>
        /// What the blacksmith did: enhance fills the level gauge, evolution raises the max level.
        /// </summary>
        public enum TYPE
        {
            ENHANCE,
            EVOLUTION,
        }
    }
}
