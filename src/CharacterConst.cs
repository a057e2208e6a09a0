/*
 * Gathers character constants: slot, star and level limits, resource paths, integer-backed enums
 * for motion states, race, gender, effect anchors, voices, grades, parameters, flight and party
 * side, and two tables that turn a grade number into a border color and that color into a Unity
 * Color. Two helpers read PartyType: one tests for the player side and one flips a side to its
 * opponent. Some members alias others, so one value can carry two names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Saga
{
    public static class CharacterConst
    {

        public const int ORBS_SLOT_NUM = 6;
        public const string ICON_BASE_PATH = "Common/IconChara";
        public const int MAX_STAR = 5;
        public const int MAX_DISPLAY_LEVEL = 2;
        public const string MERCENARY_BASE_PATH = "Quests/MercenaryBase";
        public const int NOT_EVOLUTION_CHARACTER = 1;       //進化先が無い場合は１が入っている
        public const int HIDE_CHARACTER_ID = 999999;

        //サーバー側で使用している場合もあるので、シリアライズ化されている番号は変更厳禁

        public enum CharacterState {
            NONE = 0,
            IDLE = 1,
            IDLE_LOOP = 2,
            CHARGE = 3,
            DAMAGE = 4,
            MOVE = 5,
            MOVE_LOOP = 6,
            MOVE_END = 7,
            ATTACK = 8,
            AUTO_01 = 9,
            AUTO_02 = 10,
            SKILL = 11,
            SKILL_LOOP = 12,
            SKILL_LOOP_END = 13,
            DAMAGE_HEAVY = 14,
            BURST = 15,
            DEFEAT = 16,
            WIN = 17,
            WIN_LOOP = 18,
            /// <summary>
            /// The skill pose played again from its start; masters that disable it mean SKILL.
            /// </summary>
            SKILL_LOOP_RESTART = SKILL,
            /// <summary>
            /// Menu entries of the motion test: IDLE with the home-wait blend, and the skill pose
            /// without a skill.
            /// </summary>
            HOME_WAIT = 19,
            /// <summary>
            /// HOME_WAIT 19 and SKILL_SIMPLE 20 continue the run after WIN_LOOP 18. The alias
            /// SKILL_LOOP_RESTART shares 11 with SKILL, so a switch cannot have case labels for
            /// both.
            /// </summary>
            SKILL_SIMPLE = 20,
        }

        /// <summary>
        /// Values 1 to 7 match CommonConst.CHARACTER_RACE_*, so a cast converts either form into
        /// the other.
        /// </summary>
        public enum Race {
            GOD = 1,
            HUMAN = 2,
            ELF = 3,
            DWARF = 4,
            THERIANTHROPY = 5,
            GIANT = 6,
            MONSTER = 7
        }

        public enum GenderType {
            NONE = 0,
            MALE = 1,
            FEMALE = 2
        }

        public enum EffectType {
            ROOT = 0,
            EMITTER = 1,
            BONE = 2,
            HIPS = 3,       //未使用
            BODY = 5,
            HEAD = 6,
            FACE = 7,
            HEAD_HIPS = 8,  //未使用
            FACE_HIPS = 9,  //未使用
            ROOT_HIPS = 10,     //未使用
            EMITTER_HIPS = 11,  //未使用
            BODY_HIPS = 12,     //未使用
            ROOT_ROTATION = 13  //回転させる時使用。主にスキルエフェクトで使用。もしくはパーティクルでRotationさせるとカメラがパーティクルの位置で止まったままになるため
        }

        /// <summary>
        /// No member has value 8, so ToString on a cast 8 returns just the number.
        /// </summary>
        public enum VoiceType {
            ATTACK = 0,
            ACTION_SKILL = 1,
            BURST = 2,
            WIN = 3,
            CONNECT_JOIN = 4,
            PARTY_JOIN = 5,
            EVOLUSION = 6,
            HOME = 7,
            CHARA = 9,
            CHARA_GET = 10
        }

        public enum GradeBorderColor {
            NONE = 0,
            GRAY = 1,
            GREEN = 2,
            BLUE = 3,
            PURPLE = 4,
            ORANGE = 5,
            RED = 6
        }


        /// <summary>
        /// Only grades 1, 2, 5, 8, 13 and 18 are keys. The indexer throws KeyNotFoundException for
        /// any other grade, such as 3.
        /// </summary>
        public static readonly Dictionary<int, GradeBorderColor> GRADE_TO_BORDER_COLOR = new Dictionary<int, GradeBorderColor> { { 1, GradeBorderColor.GRAY }, { 2, GradeBorderColor.GREEN}, { 5, GradeBorderColor.BLUE}, { 8, GradeBorderColor.PURPLE}, { 13, GradeBorderColor.ORANGE }, { 18, GradeBorderColor.RED} };

        /// <summary>
        /// Each byte channel is divided by 255f into the 0–1 range that Color takes, e.g. 167 /
        /// 255f ≈ 0.655, and every alpha comes to 1. NONE has no entry, so looking it up throws.
        /// </summary>
        public static readonly Dictionary<GradeBorderColor, Color> GRADE_TO_COLOR = new Dictionary<GradeBorderColor, Color> {
             { GradeBorderColor.GRAY, new Color(167 / 255f, 169 / 255f, 203 / 255f, 255 / 255f) },
             { GradeBorderColor.GREEN, new Color(65 / 255f, 208 / 255f, 176 / 255f, 255 / 255f) },
             { GradeBorderColor.BLUE, new Color(100 / 255f, 193 / 255f, 1f, 255 / 255f) },
             { GradeBorderColor.PURPLE, new Color(203 / 255f, 116 / 255f, 244 / 255f, 255 / 255f) },
             { GradeBorderColor.ORANGE, new Color(1, 187 / 255f, 109 / 255f, 255 / 255f) },
             { GradeBorderColor.RED, new Color(1, 107 / 255f, 112 / 255f, 255 / 255f)}
        };

        /// <summary>
        /// Each index is its GradeBorderColor value minus one, e.g. GRAY 1 → 0 and RED 6 → 5. These
        /// are static fields, not const, so their values can change at run time.
        /// </summary>
        public static int EQUIP_INDEX_NONE = -1;
        public static int EQUIP_INDEX_GRAY = 0;
        public static int EQUIP_INDEX_GREEN = 1;
        public static int EQUIP_INDEX_BLUE = 2;
        public static int EQUIP_INDEX_PURPLE = 3;
        public static int EQUIP_INDEX_ORANGE = 4;
        public static int EQUIP_INDEX_RED = 5;


        public enum GradeFrameType {
            NONE = 0,
            GRAY = 1,
            GREEN = 2,
            BLUE = 3
        }

        //使用箇所未特定個所が多いがサーバー側でシリアライズ化して番号を標準的に使用しているため使用番号は変更厳禁
        public enum Parameter
        {
            /// <summary>
            /// Members run from 0 to 13 without gaps.
            /// </summary>
            HP = 0,
            PHYSICAL_ATK = 1,
            PHYSICAL_DEF = 2,
            MAGIC_ATK = 3,
            MAGIC_DEF = 4,
            AGILITY = 5,
            DODGE = 6,
            HIT = 7,
            REVISION_NONE = 8,
            REVISION_FIRE = 9,
            REVISION_WATER = 10,
            REVISION_EARTH = 11,
            REVISION_LIGHT = 12,
            REVISION_DARK = 13,
        }

        /// <summary>
        /// NORMAL shares 0 with GROUND, so both names parse to one value.
        /// </summary>
        public enum Aviation {
            GROUND = 0,
            AVIATION = 1,
            MOVE_AVIATION = 2,
            ODIN = 3,
            /// <summary>
            /// On the ground, as the battle view calls it.
            /// </summary>
            NORMAL = GROUND,
        }

        public enum State {
            RENTAL = 1
        }

        /// <summary>
        /// ALLIANCE shares 0 with PLAYER, so any test for PLAYER also matches ALLIANCE.
        /// </summary>
        public enum PartyType {
            PLAYER = 0,
            ENEMY = 1,
            /// <summary>
            /// The player's side, as the battle model calls it.
            /// </summary>
            ALLIANCE = PLAYER,
        }

        public static bool IsPartyTypePlayer(PartyType _type)
        {
            return _type == PartyType.PLAYER;
        }

        /// <summary>
        /// ENEMY maps to PLAYER. Every other value, including PLAYER, ALLIANCE and out-of-range
        /// casts, maps to ENEMY.
        /// </summary>
        public static PartyType GetTargetType(PartyType _type)
        {
            return _type == PartyType.ENEMY ? PartyType.PLAYER : PartyType.ENEMY;
        }

        /// <summary>
        /// ALL 255 sets the low eight bits and so contains each other member, e.g. 255 &amp; 16 ==
        /// 16. Without a Flags attribute, ToString prints combined values as plain numbers.
        /// </summary>
        public enum Range {
            NONE = 0,
            FRONT = 1,
            FRONTS = 2,
            REAR = 16,
            REARS = 32,
            ALL = 255
        }

        public enum HasStatus {
            FALSE = 0,
            TRUE = 1
        }

        public enum Face {
            NONE = 0,
            NORMAL = 1,
            ANGLY = 2,
            SAD = 3,
            GLAD = 4
        }
        public enum FormationType {
            NONE = 0,
            FRONT = 1,
            MAGIC = 2,
            REAR = 3,
            ALL = 99
        }
    }
}
