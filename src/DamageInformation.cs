/*
 * Damage subtype of ActionInformation with no added fields; it uses the base defaults.
 */
using UnityEngine;

namespace Saga {
    /**
     * ダメージ情報。
     */
    public class DamageInformation : ActionInformation {

        public DamageInformation() {
        }
    }
}
