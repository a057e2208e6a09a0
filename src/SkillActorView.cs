/*
 * Unity component behind a skill actor. Create makes a bare GameObject that carries it. ShowEffect
 * takes effect objects from EffectManager and parents them under it, keyed by path, and the Set
 * methods move or turn those tracked effects. MoveStart tweens the object with iTween and invokes
 * the accumulated OnMoveEndDelegate on completion. Dispose stops tweens, hides and detaches every
 * effect, then destroys the GameObject.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Saga
{
		public class SkillActorView : ActorView
		{
				public delegate void EffectEventDelegate ();

				/// <summary>
				/// Starts as an empty lambda so OnMoveEnd can invoke it without a null check.
				/// </summary>
				public EffectEventDelegate OnMoveEndDelegate = () => {
				};

				/// <summary>
				/// Maps each path to its effect object; a destroyed effect compares equal to null
				/// in Unity, which the null checks below handle.
				/// </summary>
				public Dictionary<string, GameObject> effects = new Dictionary<string, GameObject> ();

				public static SkillActorView Create (string _path = null)
				{
						GameObject viewObj = new GameObject ();
						viewObj.name = "SkillActorView";
						SkillActorView view = viewObj.AddComponent<SkillActorView> ();

						return view;
				}

				public override void Dispose ()
				{
						base.Dispose ();

						iTween.Stop (gameObject);
						foreach (var item in effects) {
								if (item.Value != null) {
										item.Value.SetActive (false);
										item.Value.transform.SetParent (null);
								}
						}

						UnityEngine.Object.Destroy (gameObject);
				}

				public void ShowEffect (string _path, Vector3 _localPosition)
				{
						GameObject eff = Singleton<EffectManager>.Instance.Get (_path);
						// Nothing is tracked when EffectManager has no object for the path.
						if (eff == null) {
								return;
						}

						eff.transform.SetParent (transform);
						eff.transform.localPosition = _localPosition;

						// A second effect on the same path replaces the tracked one, which is
						// hidden and unparented so destroying this object does not destroy it.
						GameObject old;
						if (effects.TryGetValue (_path, out old) && old != null && old != eff) {
								old.SetActive (false);
								old.transform.SetParent (null);
						}
						effects [_path] = eff;
				}

				/// <summary>
				/// Unknown paths are ignored; a tracked effect is hidden and detached before its
				/// entry is removed.
				/// </summary>
				public void RemoveEffect (string _path)
				{
						if (effects.ContainsKey (_path)) {
								if (effects [_path] != null) {
										effects [_path].SetActive (false);
										effects [_path].transform.SetParent (null);
								}
								effects.Remove (_path);
						}
				}

				public void SetEffectPosition (string _path, Vector3 _pos)
				{
						if (effects.ContainsKey (_path)) {
								if (effects [_path] != null) {
										effects [_path].transform.localPosition = _pos;
								}
						}
				}

				public void SetEffectLookAt (string _path, Vector3 _lookAt, SkillSeqObject.AxisRotaion _axis)
				{
						// The direction is measured from this view's position, not the effect's.
						// Axes not set in _axis are zeroed, so with only Y set the effect turns
						// horizontally toward the target.
						Vector3 lookEuler = Quaternion.LookRotation (_lookAt - transform.position).eulerAngles;
						// 回転軸指定
						if ((_axis & SkillSeqObject.AxisRotaion.X) == 0) {
								lookEuler.x = 0;
						}
						if ((_axis & SkillSeqObject.AxisRotaion.Y) == 0) {
								lookEuler.y = 0;
						}
						if ((_axis & SkillSeqObject.AxisRotaion.Z) == 0) {
								lookEuler.z = 0;
						}

						if (effects.ContainsKey (_path)) {
								if (effects [_path] != null) {
										effects [_path].transform.rotation = Quaternion.Euler (lookEuler);
								}
						}
				}

				/// <summary>
				/// Duration is distance times _speed, so _speed is seconds per unit: 4 units at 0.5
				/// take 2 s. Callbacks are added, not replaced, so every later move end also calls
				/// each earlier callback.
				/// </summary>
				public void MoveStart (Vector3 _pos, float _speed, string _easeType = "linear", EffectEventDelegate _onMoveEndDelegate = null)
				{
						// デリゲート登録
						if (_onMoveEndDelegate != null) {
								OnMoveEndDelegate += _onMoveEndDelegate;
						}

						// 移動時間計算
						float moveTime = Vector3.Distance (transform.position, _pos) * _speed;

						// 移動
						iTween.MoveTo (gameObject, iTween.Hash (
								"x", _pos.x,
								"y", _pos.y,
								"z", _pos.z,
								"time", moveTime,
								"oncomplete", "OnMoveEnd",
								"easeType", _easeType,
								"oncompletetarget", gameObject
						)
						);
				}

				/// <summary>
				/// Same as the string overload, but takes the ease type as an iTween.EaseType
				/// value.
				/// </summary>
				public void MoveStart (Vector3 _pos, float _speed, iTween.EaseType _easeType = iTween.EaseType.linear, EffectEventDelegate _onMoveEndDelegate = null)
				{
						// デリゲート登録
						if (_onMoveEndDelegate != null) {
								OnMoveEndDelegate += _onMoveEndDelegate;
						}

						// 移動時間計算
						float moveTime = Vector3.Distance (transform.position, _pos) * _speed;

						// 移動
						iTween.MoveTo (gameObject, iTween.Hash (
								"x", _pos.x,
								"y", _pos.y,
								"z", _pos.z,
								"time", moveTime,
								"oncomplete", "OnMoveEnd",
								"easeType", _easeType,
								"oncompletetarget", gameObject
						)
						);
				}

				/// <summary>
				/// iTween calls this by the name given in oncomplete on oncompletetarget, so
				/// renaming it stops the callbacks.
				/// </summary>
				private void OnMoveEnd ()
				{
						OnMoveEndDelegate ();
				}
		}
}
