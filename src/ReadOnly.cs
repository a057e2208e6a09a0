using System;
using UnityEngine;

/// <summary>
/// this.GetComponentで孤児にされても
/// 常に原本を参照できるようにするための属性参照タイプ
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnly : PropertyAttribute { }
