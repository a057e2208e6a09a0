/*
 * Groups meshes, an effect prefab and animator controllers assigned in the inspector.
 */
using UnityEngine;

namespace Saga
{
	public class CharacterStepChangeDefine : MonoBehaviour
	{
		public Transform[] meshes;

		public GameObject effectPrefab;

		public RuntimeAnimatorController[] controllers;
	}
}
