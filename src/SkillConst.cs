/*
 * Holds the static skill and status-ailment data used in battle. It defines the ailment ID enum, a
 * table that maps each handled ailment to an AilmentParam, grouping lists of related ailments, and
 * flag and kind enums. AilmentParam records a priority, an attach point, the ID whose effect
 * prefab is shown, and a set of Ignore flags; its effectPath builds the prefab path from that ID.
 * Shield and barrier variants have no names of their own: each one is a base ID plus a ShieldsType
 * ordinal, so the table and the group lists spell out those sums one by one. All tables are built
 * once when the type initializes and are shared through public static fields.
 */
using System;
using System.Collections.Generic;

namespace Saga {

/// <summary>
/// Every member is static, so callers read the tables directly without an instance. The field
/// initializers below run in textual order during type initialization, before first use.
/// </summary>
public static class SkillConst
{
    /// <summary>
    /// スキル画像のパス
    /// </summary>
    public const string SKILL_ICON_PATH = "Additional/Images/Skill/icon_skill_{0:D5}";

    /// <summary>
    /// These are const values, so the compiler copies them into every referencing assembly;
    /// changing one means rebuilding those callers too.
    /// </summary>
    public const int DOT_MAX = 5;
    /// <summary>
    /// BUFF, DEBUFF and PASSIVE_BUFF are plain ints, not StatusAilment members. They sit in gaps of
    /// that enum's numbering: 2049 directly follows the absorb-barrier block 2041–2048, and 2076
    /// directly follows the counter-shield block 2068–2075. Adding an enum member at one of these
    /// numbers would overlap them.
    /// </summary>
    public const int BUFF = 2049;
    public const int DEBUFF = 2057;
    public const int PASSIVE_BUFF = 2076;
    /// <summary>
    /// Equals the initializer of AilmentParam.priority, 10. The priorities written in
    /// statusAilmentParam run from -1 to 5.
    /// </summary>
    public const int AILMENT_MAX_PRIORITY = 10;

    /// <summary>
    /// 状態異常のIDリスト
    /// </summary>
    public enum StatusAilment : int
    {
        /// <summary>
        /// Members are not listed in numeric order, and some numbers are left without names on
        /// purpose. SHIELDS, SHIELDS_COUNTER, BARRIE_INVALID, BARRIE_MIRROR, BARRIE_ABSORB and
        /// BARRIE_COUNTER each reserve eight consecutive IDs, base plus ShieldsType 0–7. For
        /// example, SHIELDS covers 2017–2024 and BARRIE_COUNTER covers 2134–2141. C# allows those
        /// unnamed values, and ToString shows them as bare numbers. NONE is below 2000, so
        /// effectPath gives an empty string for it.
        /// </summary>
        NONE = 0
        , DOT_FIRE = 2001
        , SLEEP = 2002
        , DOT_FROZEN = 2003
        , DOT_POISON = 2004
        , CHARM = 2005
        , CONFUSION = 2006
        , MUTE = 2007
        , BLIND = 2008
        , CURSE = 2009
        , REGEN = 2010
        , FEAR = 2011
        , PERTIFICATION = 2012
        , PARALYZE = 2013
        , DOT_IVY = 2014
        , DOT_DARKNESS = 2015
        , BREAK = 2016
        , SHIELDS = 2017

        , SHIELDS_COUNTER = 2068
        , BARRIE_INVALID = 2025
        , BARRIE_MIRROR = 2033
        , BARRIE_ABSORB = 2041
        , INVALID_KNOCK_BACK = 2100

        // 対象特攻
        , KILLER_GOD = 2084
        , KILLER_HUMAN = 2085
        , KILLER_ELF = 2086
        , KILLER_DWARF = 2087
        , KILLER_THERIANTHROPY = 2088
        , KILLER_GIANT = 2089
        , KILLER_MONSTER = 2090

        // 加速減速
        , HASTE = 2066
        , SLOW = 2067

        // フィールド
        , FIELD_GRAVITY = 2117
        , FIELD_CHAOS = 2119
        , FIELD_HOLY = 2122
        , FIELD_FLARE = 2124
        , FIELD_AQUA = 2126
        , FIELD_FOREST = 2128
        , FIELD_PAIN = 2130
        , FIELD_MIST = 2160

        , COVER = 2121

        // 弱体無効
        , INVALID_DEBUFF = 2065
        , INVALID_POISON = 2091
        , INVALID_CHARM = 2092
        , INVALID_PERTIFICATION = 2093
        , INVALID_FIRE = 2094
        , INVALID_WATER = 2095
        , INVALID_EARTH = 2096
        , INVALID_LIGHT = 2097
        , INVALID_DARK = 2098

        , REVIVE = 2099

        // 状態異常無効
        , INVALID_DOT_FIRE = 2101
        , INVALID_SLEEP = 2102
        , INVALID_DOT_FROZEN = 2103
        , INVALID_CONFUSION = 2104
        , INVALID_MUTE = 2105
        , INVALID_BLIND = 2106
        , INVALID_CURSE = 2107
        , INVALID_FEAR = 2108
        , INVALID_PARALYZE = 2109
        , INVALID_DOT_DARKNESS = 2111

        // 無敵状態
        , INVINCIBLE = 2112

        // カウンターアタック
        , COUNTER_ATTACK = 2113

        // 状態異常無効
        , INVALID_ALL = 2114

        // 加速減速無効
        , INVALID_HASTE = 2115
        , INVALID_SLOW = 2116

        // フィールド無効
        , INVALID_FIELD_GRAVITY = 2118
        , INVALID_FIELD_CHAOS = 2120
        , INVALID_FIELD_HOLY = 2123
        , INVALID_FIELD_FLARE = 2125
        , INVALID_FIELD_AQUA = 2127
        , INVALID_FIELD_FOREST = 2129
        , INVALID_FIELD_PAIN = 2131
        , INVALID_FIELD_MIST = 2161

        // バリア強制解除
        , DISABLED_BARRIE = 2132
        // バリア解除耐性
        , INVALID_DISABLED_BARRIE = 2133

        // 不死状態
        , UNDEAD = 2142
        // 不死状態無効
        , INVALID_UNDEAD = 2143

        // スキルダメージ上昇
        , INCREASE_NON_ATTRIBUTE_DAMAGE = 2144
        , INCREASE_FIRE_ATTRIBUTE_DAMAGE = 2145
        , INCREASE_WATER_ATTRIBUTE_DAMAGE = 2146
        , INCREASE_EARTH_ATTRIBUTE_DAMAGE = 2147
        , INCREASE_LIGHT_ATTRIBUTE_DAMAGE = 2148
        , INCREASE_DARK_ATTRIBUTE_DAMAGE = 2149

        // スキルダメージ上昇無効
        , INVALID_INCREASE_NON_ATTRIBUTE_DAMAGE = 2150
        , INVALID_INCREASE_FIRE_ATTRIBUTE_DAMAGE = 2151
        , INVALID_INCREASE_WATER_ATTRIBUTE_DAMAGE = 2152
        , INVALID_INCREASE_EARTH_ATTRIBUTE_DAMAGE = 2153
        , INVALID_INCREASE_LIGHT_ATTRIBUTE_DAMAGE = 2154
        , INVALID_INCREASE_DARK_ATTRIBUTE_DAMAGE = 2155

        // 回復制限
        , HEAL_RESTRICTION = 2156
        , INVALID_HEAL_RESTRICTION = 2157

        , BARRIE_COUNTER = 2134
        , AUTO_SKILL_100 = 2158
        , DRAIN = 2159

        , DODGER = 2162
        , INVALID_DODGER = 2163

        , DOT_LIGHT_NO_RECOVERY = 2164
        , INVALID_DOT_LIGHT_NO_RECOVERY = 2165

        // 表示用
        , DEFENSELESS = 2166
        , INVALID_DEFENSELESS = 2167
    }
    /// <summary>
    /// Keys are added with Dictionary.Add, so a repeated key, such as a new named member inside one
    /// of the reserved eight-ID blocks, throws ArgumentException during type initialization. Many
    /// ailments have no entry, including BREAK, REVIVE, COVER, every KILLER_ and INVALID_ member,
    /// and the INCREASE_ members; the indexer throws KeyNotFoundException for them, so use
    /// TryGetValue or ContainsKey. Counter, mirror and absorb variants point their ailmentId at the
    /// matching SHIELDS or BARRIE_INVALID ID, so they share that effect. For example, the key
    /// BARRIE_MIRROR + FIRE (2035) stores 2027 and shows EF_Battle_2027. The field is not readonly
    /// and its entries can be replaced at run time, which affects every caller.
    /// </summary>
    public static Dictionary<StatusAilment, AilmentParam> statusAilmentParam = new Dictionary<StatusAilment, AilmentParam>()
    {
        { StatusAilment.SLEEP                 , new AilmentParam( 3, CharacterConst.EffectType.HEAD, StatusAilment.SLEEP              , Ignore.MOVE | Ignore.ATTACK | Ignore.SKILL) }
        , { StatusAilment.DOT_FIRE            , new AilmentParam( 3, CharacterConst.EffectType.ROOT, StatusAilment.DOT_FIRE         ) }
        , { StatusAilment.DOT_FROZEN          , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.DOT_FROZEN       , Ignore.ANIMATION | Ignore.SKILL | Ignore.ATTACK | Ignore.MOVE) }
        , { StatusAilment.DOT_POISON          , new AilmentParam( 3, CharacterConst.EffectType.HEAD, StatusAilment.DOT_POISON       ) }
        , { StatusAilment.CHARM               , new AilmentParam( 1, CharacterConst.EffectType.HEAD, StatusAilment.CHARM            , Ignore.SKILL) }
        , { StatusAilment.CONFUSION           , new AilmentParam( 2, CharacterConst.EffectType.HEAD, StatusAilment.CONFUSION        , Ignore.SKILL) }
        , { StatusAilment.MUTE                , new AilmentParam( 4, CharacterConst.EffectType.HEAD, StatusAilment.MUTE             , Ignore.SKILL) }
        , { StatusAilment.BLIND               , new AilmentParam( 2, CharacterConst.EffectType.FACE, StatusAilment.BLIND            ) }
        , { StatusAilment.REGEN               , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.REGEN            ) }
        , { StatusAilment.CURSE               , new AilmentParam( 2, CharacterConst.EffectType.ROOT, StatusAilment.CURSE            , Ignore.BUFF | Ignore.HEAL) }
        , { StatusAilment.PERTIFICATION       , new AilmentParam( 1,                                 Ignore.ANIMATION | Ignore.SKILL | Ignore.ATTACK | Ignore.MOVE | Ignore.SKILL_CHARGE) }
        , { StatusAilment.FEAR                , new AilmentParam( 5, CharacterConst.EffectType.ROOT, StatusAilment.FEAR             , Ignore.SKILL_CHARGE) }
        , { StatusAilment.DOT_DARKNESS        , new AilmentParam(-1, CharacterConst.EffectType.ROOT, StatusAilment.DOT_DARKNESS     , Ignore.ANIMATION | Ignore.SKILL | Ignore.ATTACK | Ignore.MOVE | Ignore.SKILL_CHARGE | Ignore.BUFF | Ignore.HEAL | Ignore.DEBUFF | Ignore.TARGET) }
        , { StatusAilment.PARALYZE            , new AilmentParam( 4, CharacterConst.EffectType.ROOT, StatusAilment.PARALYZE         , Ignore.MOVE | Ignore.ATTACK | Ignore.SKILL) }
        , { StatusAilment.DOT_IVY             , new AilmentParam( 2, CharacterConst.EffectType.ROOT, StatusAilment.DOT_IVY          , Ignore.MOVE) }
        , { StatusAilment.INVINCIBLE          , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.INVINCIBLE       , Ignore.INVINCIBLE) }
        , { StatusAilment.HASTE               , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.HASTE            ) }
        , { StatusAilment.SLOW                , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.SLOW             ) }
        , { StatusAilment.FIELD_GRAVITY       , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.FIELD_GRAVITY    ) }
        , { StatusAilment.FIELD_CHAOS         , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.FIELD_CHAOS      ) }
        , { StatusAilment.FIELD_HOLY          , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.FIELD_HOLY       ) }
        , { StatusAilment.FIELD_FLARE         , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.FIELD_FLARE      ) }
        , { StatusAilment.FIELD_AQUA          , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.FIELD_AQUA       ) }
        , { StatusAilment.FIELD_FOREST        , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.FIELD_FOREST     ) }
        , { StatusAilment.FIELD_PAIN          , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.FIELD_PAIN       ) }
        , { StatusAilment.FIELD_MIST          , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.FIELD_MIST       ) }
        , { StatusAilment.HEAL_RESTRICTION    , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.HEAL_RESTRICTION , Ignore.BUFF) }
        , { StatusAilment.AUTO_SKILL_100      , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.AUTO_SKILL_100   ) }
        , { StatusAilment.DRAIN               , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.DRAIN            ) }
        , { StatusAilment.UNDEAD              , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.UNDEAD           ) }
        , { StatusAilment.DODGER              , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.DODGER           ) }
        , { StatusAilment.DEFENSELESS         , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.DEFENSELESS      ) }

        , { StatusAilment.SHIELDS                                    , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS                                    ) }
        , { StatusAilment.SHIELDS + (int)ShieldsType.MAGIC           , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.MAGIC           ) }
        , { StatusAilment.SHIELDS + (int)ShieldsType.ALL             , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.ALL             ) }
        , { StatusAilment.SHIELDS + (int)ShieldsType.FIRE            , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.FIRE            ) }
        , { StatusAilment.SHIELDS + (int)ShieldsType.WATER           , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.WATER           ) }
        , { StatusAilment.SHIELDS + (int)ShieldsType.EARTH           , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.EARTH           ) }
        , { StatusAilment.SHIELDS + (int)ShieldsType.LIGHT           , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.LIGHT           ) }
        , { StatusAilment.SHIELDS + (int)ShieldsType.DARK            , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.DARK            ) }

        , { StatusAilment.SHIELDS_COUNTER                            , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS                                    ) }
        , { StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.MAGIC   , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.MAGIC           ) }
        , { StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.ALL     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.ALL             ) }
        , { StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.FIRE    , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.FIRE            ) }
        , { StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.WATER   , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.WATER           ) }
        , { StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.EARTH   , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.EARTH           ) }
        , { StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.LIGHT   , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.LIGHT           ) }
        , { StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.DARK    , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.SHIELDS + (int)ShieldsType.DARK            ) }

        , { StatusAilment.BARRIE_INVALID                             , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID                             ) }
        , { StatusAilment.BARRIE_INVALID + (int)ShieldsType.MAGIC    , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.MAGIC    ) }
        , { StatusAilment.BARRIE_INVALID + (int)ShieldsType.ALL      , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.ALL      ) }
        , { StatusAilment.BARRIE_INVALID + (int)ShieldsType.FIRE     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.FIRE     ) }
        , { StatusAilment.BARRIE_INVALID + (int)ShieldsType.WATER    , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.WATER    ) }
        , { StatusAilment.BARRIE_INVALID + (int)ShieldsType.EARTH    , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.EARTH    ) }
        , { StatusAilment.BARRIE_INVALID + (int)ShieldsType.LIGHT    , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.LIGHT    ) }
        , { StatusAilment.BARRIE_INVALID + (int)ShieldsType.DARK     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.DARK     ) }

        , { StatusAilment.BARRIE_MIRROR                              , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID                             ) }
        , { StatusAilment.BARRIE_MIRROR + (int)ShieldsType.MAGIC     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.MAGIC    ) }
        , { StatusAilment.BARRIE_MIRROR + (int)ShieldsType.ALL       , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.ALL      ) }
        , { StatusAilment.BARRIE_MIRROR + (int)ShieldsType.FIRE      , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.FIRE     ) }
        , { StatusAilment.BARRIE_MIRROR + (int)ShieldsType.WATER     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.WATER    ) }
        , { StatusAilment.BARRIE_MIRROR + (int)ShieldsType.EARTH     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.EARTH    ) }
        , { StatusAilment.BARRIE_MIRROR + (int)ShieldsType.LIGHT     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.LIGHT    ) }
        , { StatusAilment.BARRIE_MIRROR + (int)ShieldsType.DARK      , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.DARK     ) }

        , { StatusAilment.BARRIE_ABSORB                              , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID                             ) }
        , { StatusAilment.BARRIE_ABSORB + (int)ShieldsType.MAGIC     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.MAGIC    ) }
        , { StatusAilment.BARRIE_ABSORB + (int)ShieldsType.ALL       , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.ALL      ) }
        , { StatusAilment.BARRIE_ABSORB + (int)ShieldsType.FIRE      , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.FIRE     ) }
        , { StatusAilment.BARRIE_ABSORB + (int)ShieldsType.WATER     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.WATER    ) }
        , { StatusAilment.BARRIE_ABSORB + (int)ShieldsType.EARTH     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.EARTH    ) }
        , { StatusAilment.BARRIE_ABSORB + (int)ShieldsType.LIGHT     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.LIGHT    ) }
        , { StatusAilment.BARRIE_ABSORB + (int)ShieldsType.DARK      , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.DARK     ) }

        , { StatusAilment.BARRIE_COUNTER                             , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID                             ) }
        , { StatusAilment.BARRIE_COUNTER + (int)ShieldsType.MAGIC    , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.MAGIC    ) }
        , { StatusAilment.BARRIE_COUNTER + (int)ShieldsType.ALL      , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.ALL      ) }
        , { StatusAilment.BARRIE_COUNTER + (int)ShieldsType.FIRE     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.FIRE     ) }
        , { StatusAilment.BARRIE_COUNTER + (int)ShieldsType.WATER    , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.WATER    ) }
        , { StatusAilment.BARRIE_COUNTER + (int)ShieldsType.EARTH    , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.EARTH    ) }
        , { StatusAilment.BARRIE_COUNTER + (int)ShieldsType.LIGHT    , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.LIGHT    ) }
        , { StatusAilment.BARRIE_COUNTER + (int)ShieldsType.DARK     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.BARRIE_INVALID + (int)ShieldsType.DARK     ) }

        , { StatusAilment.DISABLED_BARRIE     , new AilmentParam( 1, CharacterConst.EffectType.BODY, StatusAilment.DISABLED_BARRIE  , Ignore.BARRIE) }
        , { StatusAilment.DOT_LIGHT_NO_RECOVERY    , new AilmentParam( 1, CharacterConst.EffectType.ROOT, StatusAilment.DOT_LIGHT_NO_RECOVERY, Ignore.HEAL) }
    };

    /// <summary>
    /// 扱う状態異常のグループ
    /// </summary>
    public static List<StatusAilment> BuffDebuffGroup = new List<StatusAilment>()
    {
        // カース
        StatusAilment.CURSE
        // 弱体無効
        , StatusAilment.INVALID_DEBUFF
    };
    /// <summary>
    /// Both members have table entries that set only Ignore.SKILL, with priority 2 for CONFUSION
    /// and 1 for CHARM.
    /// </summary>
    public static List<StatusAilment> CharmConfusionGroup = new List<StatusAilment>()
    {
        // 混乱
        StatusAilment.CONFUSION
        // チャーム
        , StatusAilment.CHARM
    };

    /// <summary>
    /// Holds the five IDs 2094–2098. None of them is a key in statusAilmentParam, so code walking
    /// this group must not index that table with them.
    /// </summary>
    public static List<StatusAilment> RevisionGroup = new List<StatusAilment>()
    {
        // 火特効無効
        StatusAilment.INVALID_FIRE
        // 水特効無効
        , StatusAilment.INVALID_WATER
        // 地特効無効
        , StatusAilment.INVALID_EARTH
        // 光特効無効
        , StatusAilment.INVALID_LIGHT
        // 闇特効無効
        , StatusAilment.INVALID_DARK
    };

    /// <summary>
    /// The explicit global::Saga.SkillConst.StatusAilment names the same type as StatusAilment
    /// elsewhere. The list holds six of the eight FIELD_ members; FIELD_GRAVITY and FIELD_MIST are
    /// left out. Every member has an entry in statusAilmentParam.
    /// </summary>
    public static List<StatusAilment> DOTGroup = new List<global::Saga.SkillConst.StatusAilment>()
    {
        // スリップダメージ
        StatusAilment.DOT_FIRE
        , StatusAilment.DOT_FROZEN
        , StatusAilment.DOT_POISON
        , StatusAilment.DOT_IVY
        , StatusAilment.DOT_DARKNESS
        , StatusAilment.FIELD_CHAOS
        , StatusAilment.FIELD_HOLY
        , StatusAilment.FIELD_FLARE
        , StatusAilment.FIELD_AQUA
        , StatusAilment.FIELD_FOREST
        , StatusAilment.FIELD_PAIN
        , StatusAilment.DOT_LIGHT_NO_RECOVERY
    };

    /// <summary>
    /// Holds the 16 IDs 2017–2024 and 2068–2075, each with its ShieldsType offset added. In
    /// statusAilmentParam the counter half maps to the plain SHIELDS IDs, so both halves show the
    /// same effects.
    /// </summary>
    public static List<StatusAilment> ShieldsGroup = new List<StatusAilment>()
    {
        StatusAilment.SHIELDS
        , StatusAilment.SHIELDS + (int)ShieldsType.MAGIC
        , StatusAilment.SHIELDS + (int)ShieldsType.ALL
        , StatusAilment.SHIELDS + (int)ShieldsType.FIRE
        , StatusAilment.SHIELDS + (int)ShieldsType.WATER
        , StatusAilment.SHIELDS + (int)ShieldsType.EARTH
        , StatusAilment.SHIELDS + (int)ShieldsType.LIGHT
        , StatusAilment.SHIELDS + (int)ShieldsType.DARK
        , StatusAilment.SHIELDS_COUNTER
        , StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.MAGIC
        , StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.ALL
        , StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.FIRE
        , StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.WATER
        , StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.EARTH
        , StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.LIGHT
        , StatusAilment.SHIELDS_COUNTER + (int)ShieldsType.DARK
    };

    /// <summary>
    /// Holds 32 IDs in four blocks of eight: absorb 2041–2048, invalid 2025–2032, mirror 2033–2040
    /// and counter 2134–2141. This order is not numeric order. Only the BARRIE_INVALID block keeps
    /// its own ID as the effect ID in statusAilmentParam; the other three reuse it.
    /// </summary>
    public static List<StatusAilment> BarrieGroup = new List<StatusAilment>()
    {
        // 吸収バリア
        StatusAilment.BARRIE_ABSORB
        , StatusAilment.BARRIE_ABSORB + (int)ShieldsType.MAGIC
        , StatusAilment.BARRIE_ABSORB + (int)ShieldsType.ALL
        , StatusAilment.BARRIE_ABSORB + (int)ShieldsType.FIRE
        , StatusAilment.BARRIE_ABSORB + (int)ShieldsType.WATER
        , StatusAilment.BARRIE_ABSORB + (int)ShieldsType.EARTH
        , StatusAilment.BARRIE_ABSORB + (int)ShieldsType.LIGHT
        , StatusAilment.BARRIE_ABSORB + (int)ShieldsType.DARK
        // 無効バリア
        , StatusAilment.BARRIE_INVALID
        , StatusAilment.BARRIE_INVALID + (int)ShieldsType.MAGIC
        , StatusAilment.BARRIE_INVALID + (int)ShieldsType.ALL
        , StatusAilment.BARRIE_INVALID + (int)ShieldsType.FIRE
        , StatusAilment.BARRIE_INVALID + (int)ShieldsType.WATER
        , StatusAilment.BARRIE_INVALID + (int)ShieldsType.EARTH
        , StatusAilment.BARRIE_INVALID + (int)ShieldsType.LIGHT
        , StatusAilment.BARRIE_INVALID + (int)ShieldsType.DARK
        // 反射バリア
        , StatusAilment.BARRIE_MIRROR
        , StatusAilment.BARRIE_MIRROR + (int)ShieldsType.MAGIC
        , StatusAilment.BARRIE_MIRROR + (int)ShieldsType.ALL
        , StatusAilment.BARRIE_MIRROR + (int)ShieldsType.FIRE
        , StatusAilment.BARRIE_MIRROR + (int)ShieldsType.WATER
        , StatusAilment.BARRIE_MIRROR + (int)ShieldsType.EARTH
        , StatusAilment.BARRIE_MIRROR + (int)ShieldsType.LIGHT
        , StatusAilment.BARRIE_MIRROR + (int)ShieldsType.DARK
        // カウンターバリア
        , StatusAilment.BARRIE_COUNTER
        , StatusAilment.BARRIE_COUNTER + (int)ShieldsType.MAGIC
        , StatusAilment.BARRIE_COUNTER + (int)ShieldsType.ALL
        , StatusAilment.BARRIE_COUNTER + (int)ShieldsType.FIRE
        , StatusAilment.BARRIE_COUNTER + (int)ShieldsType.WATER
        , StatusAilment.BARRIE_COUNTER + (int)ShieldsType.EARTH
        , StatusAilment.BARRIE_COUNTER + (int)ShieldsType.LIGHT
        , StatusAilment.BARRIE_COUNTER + (int)ShieldsType.DARK
    };

    /// <summary>
    /// Both members have table entries with priority 1 and no Ignore flags.
    /// </summary>
    public static List<StatusAilment> HasteSlowGroup = new List<StatusAilment>()
    {
        StatusAilment.HASTE
        , StatusAilment.SLOW
    };
    /// <summary>
    /// Holds IDs 2144–2149, one for non-attribute damage and five for the elements. None of them
    /// has an entry in statusAilmentParam.
    /// </summary>
    public static List<StatusAilment> IncreaseAttributeDamageGroup = new List<StatusAilment>()
    {
        StatusAilment.INCREASE_NON_ATTRIBUTE_DAMAGE
        , StatusAilment.INCREASE_FIRE_ATTRIBUTE_DAMAGE
        , StatusAilment.INCREASE_WATER_ATTRIBUTE_DAMAGE
        , StatusAilment.INCREASE_EARTH_ATTRIBUTE_DAMAGE
        , StatusAilment.INCREASE_LIGHT_ATTRIBUTE_DAMAGE
        , StatusAilment.INCREASE_DARK_ATTRIBUTE_DAMAGE
    };
    /// <summary>
    /// In statusAilmentParam, MUTE carries Ignore.SKILL with priority 4, while AUTO_SKILL_100
    /// carries no flags with priority 1.
    /// </summary>
    public static List<StatusAilment> EnableDisableSkillGroup = new List<StatusAilment>()
    {
        StatusAilment.AUTO_SKILL_100
        , StatusAilment.MUTE
    };

    /// <summary>
    /// バトルステータス表示対象
    /// </summary>
    public static List<StatusAilment> BusStatusGroup = new List<StatusAilment>()
    {
        // 毒
        StatusAilment.DOT_POISON,
        // チャーム
        StatusAilment.CHARM,
        // 石化
        StatusAilment.PERTIFICATION,
        StatusAilment.DOT_FIRE,
        // 眠り
        StatusAilment.SLEEP,
        StatusAilment.DOT_FROZEN,
        // 混乱
        StatusAilment.CONFUSION,
        // 沈黙
        StatusAilment.MUTE,
        // 暗闇
        StatusAilment.BLIND,
        // カース
        StatusAilment.CURSE,
        // 恐怖
        StatusAilment.FEAR,
        // 麻痺
        StatusAilment.PARALYZE,
        // 闇
        StatusAilment.DOT_DARKNESS,
        StatusAilment.SLOW,
        // 重力(沼地)
        StatusAilment.FIELD_GRAVITY,
        // 混沌
        StatusAilment.FIELD_CHAOS,
        // 聖域
        StatusAilment.FIELD_HOLY,
        // 灼熱
        StatusAilment.FIELD_FLARE,
        // 水没
        StatusAilment.FIELD_AQUA,
        // 深緑
        StatusAilment.FIELD_FOREST,
        // 茨
        StatusAilment.FIELD_PAIN,
        // バリア破壊
        StatusAilment.DISABLED_BARRIE,
        // 不死
        StatusAilment.UNDEAD,
        StatusAilment.INCREASE_NON_ATTRIBUTE_DAMAGE,
        StatusAilment.INCREASE_FIRE_ATTRIBUTE_DAMAGE,
        StatusAilment.INCREASE_WATER_ATTRIBUTE_DAMAGE,
        StatusAilment.INCREASE_EARTH_ATTRIBUTE_DAMAGE,
        StatusAilment.INCREASE_LIGHT_ATTRIBUTE_DAMAGE,
        StatusAilment.INCREASE_DARK_ATTRIBUTE_DAMAGE,
        StatusAilment.HEAL_RESTRICTION,
        StatusAilment.FIELD_MIST,
        StatusAilment.DODGER,
        StatusAilment.DOT_LIGHT_NO_RECOVERY,
        // 表示用
        StatusAilment.DEFENSELESS,
    };

    /// <summary>
    /// 状態異常の効果値
    /// </summary>
    public class AilmentParam
    {
        /// <summary>優先度</summary>
        public int priority = 10;
        /// <summary>効果対象</summary>
        public CharacterConst.EffectType effectType;
        /// <summary>状態異常ID</summary>
        public StatusAilment ailmentId;
        /// <summary>状態異常の効果による無視する処理</summary>
        public Ignore ignore;

        /// <summary>
        /// Used by almost every table entry. The third argument is the ID whose effect prefab is
        /// shown, and it can differ from the dictionary key, as in the counter and barrier
        /// variants. Leaving out the ignore argument gives Ignore.NONE.
        /// </summary>
        public AilmentParam( int _priority
            , CharacterConst.EffectType _effectType, StatusAilment _ailmentId
            , Ignore _ignore = Ignore.NONE )
        {
            // Stores the effect ID that effectPath formats; for the PERTIFICATION-style entries
            // without an ID this stays NONE.
            ailmentId = _ailmentId;
            // Stores which attach point on the character the effect uses, as given by the caller.
            effectType = _effectType;
            // Both constructors assign priority, so the field initializer of 10 never survives
            // construction.
            priority = _priority;
            // Stores the combined Ignore bits, for example SLEEP gets MOVE | ATTACK | SKILL = 4 +
            // 8 + 16 = 28.
            ignore = _ignore;
        }

        /// <summary>
        /// Takes no ID or attach point: ailmentId stays at NONE (0) and effectType stays at the
        /// zero value of CharacterConst.EffectType. Only PERTIFICATION in the table uses this
        /// overload, so its effectPath is empty even though its key is 2012.
        /// </summary>
        public AilmentParam( int _priority
            , Ignore _ignore = Ignore.NONE )
        {
            // Sets only the priority; the effect ID and attach point keep their default values.
            priority = _priority;
            // Defaults to Ignore.NONE when the caller passes no flags.
            ignore = _ignore;
        }

        /// <summary>
        /// エフェクトのパス
        /// </summary>
        public string effectPath
        {
            // The path is rebuilt, and a new string is allocated, on every read; nothing is
            // cached.
            get
            {
                // 状態異常限定
                if( ailmentId.ToInt() < 2000 )
                {
                    // Returned for IDs under 2000, which covers NONE and so every entry built with
                    // the two-argument constructor. Callers get an empty string, not null.
                    return string.Empty;
                }
                // The {0:0000} format pads to at least four digits. Every ID reaching here is 2000
                // or more, so no zeros are added; for example 2002 gives EF_Battle_2002 under the
                // State/Prefab folder.
                return string.Format( "Additional/Effects/Battle/State/Prefab/EF_Battle_{0:0000}", ailmentId.ToInt() );
            }
        }
    }

    /// <summary>
    /// スキルのタイプ
    /// </summary>
    public enum Type
    {
        /// <summary>スキル</summary>
        TYPE_ACTION = 1,
        /// <summary>オート</summary>
        TYPE_AUTO = 2,
        /// <summary>パッシブ</summary>
        TYPE_PASSIVE = 3,
        /// <summary>ウルティメイト</summary>
        TYPE_ULTIMATE = 4,
    }

    /// <summary>
    /// スキルの発動時のアニメーション
    /// </summary>
    public enum AnimType
    {
        /// <summary>
        /// ACTION is 0, and the following members count up from it, so AUTO_01 is 1 and AUTO_02 is
        /// 2.
        /// </summary>
        ACTION = 0 // スキル
        , AUTO_01   // オート
        , AUTO_02   // オート２
    }

    /// <summary>
    /// 無視するフラグ
    /// </summary>
    [Flags]
    public enum Ignore
    {
        /// <summary>
        /// Each flag is a distinct single bit from 1 &lt;&lt; 1 to 1 &lt;&lt; 12, and bit 0 is
        /// unused. The listing order does not follow the bit order. DOT_DARKNESS combines nine
        /// flags into 2 + 4 + 8 + 16 + 32 + 64 + 128 + 1024 + 2048 = 3326; it leaves INVINCIBLE,
        /// KNOCK_BACK and BARRIE unset.
        /// </summary>
        NONE = 0                        // 無効
        , SKILL_CHARGE = 1 << 1         // スキル溜め
        , MOVE = 1 << 2                 // 移動
        , ATTACK = 1 << 3               // 攻撃
        , SKILL = 1 << 4                // スキル
        , ANIMATION = 1 << 5            // アニメーション
        , BUFF = 1 << 6                 // バフ
        , HEAL = 1 << 7                 // 回復
        , TARGET = 1 << 11              // ターゲット絞り
        , BARRIE = 1 << 12              // バリア
        , INVINCIBLE = 1 << 8           // 無敵状態
        , KNOCK_BACK = 1 << 9           // ノックバック
        , DEBUFF = 1 << 10              // デバフ
    }


    /// <summary>
    /// 効果対象の派生種族
    /// </summary>
    [Flags]
    public enum RaceOrAviationTarget
    {
        /// <summary>
        /// With [Flags], targets combine by OR, and NONE (0) means no bit is set. Bit 0 is never
        /// used; the values run from 1 &lt;&lt; 1 to 1 &lt;&lt; 11.
        /// </summary>
        NONE = 0,

        // 種族
        GOD = 1 << 1,
        /// <summary>
        /// The seven race bits run from GOD (2) to MONSTER (128), and their order matches
        /// KILLER_GOD to KILLER_MONSTER (2084–2090) in StatusAilment. A target of HUMAN | ELF is 4
        /// + 8 = 12.
        /// </summary>
        HUMAN = 1 << 2,
        ELF = 1 << 3,
        DWARF = 1 << 4,
        THERIANTHROPY = 1 << 5,
        GIANT = 1 << 6,
        MONSTER = 1 << 7,

        // 飛行
        GROUND = 1 << 8,
        /// <summary>
        /// GROUND is 256 and AVIATION is 512; they are separate bits, so a value can hold both.
        /// </summary>
        AVIATION = 1 << 9,

        // 性別
        MALE = 1 << 10,
        /// <summary>
        /// MALE is 1024 and FEMALE is 2048; MALE | FEMALE gives 3072, and combining those with all
        /// race bits stays within the low 12 bits.
        /// </summary>
        FEMALE = 1 << 11,
    }


    /// <summary>
    /// シールドの種類
    /// </summary>
    public enum ShieldsType
    {
        /// <summary>
        /// Values are the implicit ordinals 0 to 7, with ALL = 7 even though it is listed last,
        /// after DARK = 6. These ordinals are the offsets added to the base shield and barrier IDs,
        /// so reordering or inserting members would change every derived key. PYSICAL is 0, so a
        /// base ID alone, such as SHIELDS, is the same as its PYSICAL variant.
        /// </summary>
        PYSICAL
        , MAGIC
        , FIRE
        , WATER
        , EARTH
        , LIGHT
        , DARK
        , ALL
    }

    /// <summary>
    /// 耐性の種類
    /// </summary>
    [Flags]
    public enum Tolerance
    {
        /// <summary>
        /// ALL is defined as KNOCK_BACK | AILMENTS, so it equals 3; a value with ALL set passes a
        /// HasFlag test for either single flag.
        /// </summary>
        NONE = 0
        , KNOCK_BACK = 1 << 0
        , AILMENTS = 1 << 1
        , ALL = KNOCK_BACK | AILMENTS
    }

    /// <summary>
    /// 効果量の種類
    /// </summary>
    public enum EffectType
    {
        /// <summary>ダメージ</summary>
        DAMAGE = 1
        /// <summary>回復</summary>
        , RECOVERY
        /// <summary>バフ</summary>
        , BUFF
        /// <summary>デバフ</summary>
        , DEBUFF
        /// <summary>状態異常</summary>
        , AILMENTS
        /// <summary>スキルループ時間短縮</summary>
        , SKILL_CHARGE
        /// <summary>ランダム</summary>
        , RANDOM
        /// <summary>バリア破壊</summary>
        , BREAK_BARRIER
        /// <summary>シールド破壊</summary>
        , BREAK_SHIELD
        /// <summary>状態異常回復</summary>
        , ERASE_AILMENT
    }
}
}
