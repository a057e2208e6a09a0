/*
 * Base data for one battle action aimed at a single actor: which actor, the number to display,
 * whether it was critical, physical or magic type, and the hit effect path. The constructor sets
 * the defaults. Callers fill in the actor, effect and type through the setters, because those
 * properties have protected setters.
 */
using UnityEngine;

namespace Saga {
    /**
     * アクション情報の基底クラス。
     */
    public abstract class ActionInformation {
        /*
         * 対象アクターID
         */
        public string actorId { get; protected set; }

        /*
         * ヒットごとのデリゲートの型
         */
        public delegate void EffectedDelegate(ActionInformation _actedInfo);

        /*
         * 表示するダメージ
         */
        public int value { get; set; }

        /*
         * クリティカル(会心)フラグ。ダメージが会心によるものかを示す
         */
        public bool IsCritical { get; set; }

        /*
         *  物理攻撃、魔法攻撃の区別
         */
        public BattleConst.AttackType attackType { get; protected set; }

        /*
         * 対象へのヒットエフェクト
         */
        public string effectPath { get; protected set; }

        /// <summary>
        /// Only type, value and critical are set here, so actorId and effectPath stay null until
        /// SetActorId and SetEffect are called.
        /// </summary>
        public ActionInformation() {
            attackType = BattleConst.AttackType.PHYSICAL;
            value = 0;
            IsCritical = false;
        }

        /*
         * 対象アクター登録 
         */
        public void SetActorId(string _actorId) {
            actorId = _actorId;
        }

        public void SetEffect(string _effectPath) {
            effectPath = _effectPath;
        }

        /*
         * 属性 
         */
        public void SetAttackType(BattleConst.AttackType _type) {
            attackType = _type;
        }
    }
}
