/*
 * Holds per-character setup set in the Unity inspector: equipment slots, transforms used as anchor
 * points, and an effect id that is formatted into a resource path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	[Serializable]
	public class WeaponPair
	{
		[SerializeField]
		public GameObject weapon;

		public WeaponPair()
		{
		}

		public void EqipWeapon()
		{
		}
	}

	public class CharacterDefine : MonoBehaviour
	{
		public WeaponPair[] weaponPairs;

		public Transform emitter;

		public Transform headEmitter;

		public Transform faceEmitter;

		public Transform bodyEmitter;

		public Transform hitEmitter;

		public Transform root;

		public int throwAttackEffectId;

		public string throwAttackEffect
		{
			get
			{
				// The id is zero-padded to four digits, so 7 gives ".../EF_Battle_0007".
				return string.Format("Additional/Effects/Battle/Common/Prefab/EF_Battle_{0:0000}", this.throwAttackEffectId);
			}
		}

		public List<SceneManager.SceneId> useLongRangeAttackEffectSettingBoss;

		public bool isConnectBattleHideShadow = false;
	}
}
