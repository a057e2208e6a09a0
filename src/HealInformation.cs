/*
 * Heal subtype of ActionInformation with no added fields; it uses the base defaults.
 */
using UnityEngine;

namespace Saga {
    /**
     * 回復情報。
     */
    public class HealInformation : ActionInformation {

        public HealInformation() {
        }
    }
}
