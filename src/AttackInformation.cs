/*
 * Adds attack-specific data on top of ActionInformation: attacker parameters, multipliers, target
 * list, element and special-damage settings. Every field is public and is set directly by callers.
 * The empty constructor only runs the base one, so the defaults are a physical type, zero value,
 * and the initialisers shown: rate 1.0, dodge allowed, action skill type, monster race, and
 * attribute rate on at 1.0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Saga {
    /**
     * 攻撃情報。
     */
    public class AttackInformation : ActionInformation {

        /*
         * 攻撃側のキャラクターパラメータ
         */
        public CharacterParameter parameter;

        /*
         * 倒した時の攻撃力ボーナス
         */
        public int defeatBonus;

        /*
         * 重攻撃フラグ
         */
        public bool isHeavy;

        /*
         * 攻撃倍率
         */
        public float atkRate = 1.0f;

        /*
         * スキルポイント
         */
        public float skillPoint;

        /*
         * ヒットポイントの対象リスト
         */
        public List<string> targets;

        /*
         * 回避可能フラグ
         */
        public bool enableDodge = true;

        /*
         * 攻撃スキルの種類
         */
        public SkillConst.Type attackSkillType = SkillConst.Type.TYPE_ACTION;

        /*
         * 攻撃の属性
         */
        public BattleConst.Element element;

        /*
         * 飛行特効種別
         */
        public CharacterConst.Aviation aviationType;

        /*
         * 飛行特効倍率
         */
        public int aviationRate;

        /*
         * 種族特効種別
         */
        public CharacterConst.Race raceType = CharacterConst.Race.MONSTER;

        /*
         * 種族特効倍率
         */
        public int raceRate;

        /*
         * 属性特効を使用するフラグ
         */
        public bool isAttributeRate = true;

        /*
         * 属性倍率
         */
        public float attributeRate = 1.0f;

        /*
         * HP吸収倍率
         */
        public int drainRate;

        /*
         * フィニッシュタイプ
         */
        public BattleConst.FinishType finishType;

        public AttackInformation() {

        }
    }
}
