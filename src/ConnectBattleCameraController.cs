/*
 * Drives the battle camera for connected battles through timed camera events stored one per
 * priority, which Run advances every frame along with a height follow and an idle auto-rotation.
 * Each Set*Event method first calls RemoveAllEvent to drop queued events and stop iTweens. It then
 * snaps the view to a starting pose and queues one event whose action chains view tweens and calls
 * its end callback when they finish. ExecEvent moves each event from WAIT to EXEC to END and
 * deletes it once its end interval runs out. Init must run before BattleWinCameraEvent, which uses
 * the two path animators and the result target that Init looks up by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Saga
{
	public class ConnectBattleCameraController : CameraController
	{
		/// <summary>
		/// Filled by Init; BattleWinCameraEvent picks index 0 or 1 at random.
		/// </summary>
		private CameraPathAnimator[] cameraPathAnimators = new CameraPathAnimator[2];

		/// <summary>
		/// Holds at most one event per priority; AddEvent refuses a priority that is already
		/// present, so that priority stays blocked until ExecEvent removes the entry.
		/// </summary>
		protected Dictionary<BattleCameraController.EventPriority, BattleCameraController.CameraEvent> eventList = new Dictionary<BattleCameraController.EventPriority, BattleCameraController.CameraEvent>();

		private const float DISTANCE_OFFSET = 9.5f;

		private const float ANGLE_ELEVATION = -1f;

		private GameObject resultTarget;

		/// <summary>
		/// Transform whose height FollowObjectHeight makes the look target track; null turns the
		/// follow off.
		/// </summary>
		protected Transform complianceView;

		public override void Init()
		{
			base.Init();
			this.resultTarget = GameObject.Find("ResultCameraTarget");
			this.cameraPathAnimators[0] = GameObject.Find("ResultCamera01").GetComponent<CameraPathAnimator>();
			this.cameraPathAnimators[1] = GameObject.Find("ResultCamera02").GetComponent<CameraPathAnimator>();
		}

		/// <summary>
		/// Returns false and queues nothing when the priority is already queued, or when a priority
		/// below VIEW_CONTROLL is offered while the Find finds a queued key at or above
		/// VIEW_CONTROLL.
		/// </summary>
		private bool AddEvent(BattleCameraController.EventPriority _priority, float _startInterval, float _endInterval, UnityAction<UnityAction> _action)
		{
			if (this.eventList.ContainsKey(_priority))
			{
				return false;
			}
			if (_priority < BattleCameraController.EventPriority.VIEW_CONTROLL)
			{
				if (new List<BattleCameraController.EventPriority>(this.eventList.Keys).Find((BattleCameraController.EventPriority x) => x >= BattleCameraController.EventPriority.VIEW_CONTROLL) != default(BattleCameraController.EventPriority))
				{
					return false;
				}
			}
			BattleCameraController.CameraEvent value = new BattleCameraController.CameraEvent(_startInterval, _endInterval, _action);
			this.eventList.Add(_priority, value);
			return true;
		}

		public void RemoveAllEvent()
		{
			this.eventList.Clear();
			if (base.view.gameObject.GetComponent<iTween>() != null)
			{
				iTween.Stop(base.view.gameObject);
			}
			if (base.view.lookTarget != null && base.view.lookTarget.GetComponent<iTween>() != null)
			{
				iTween.Stop(base.view.lookTarget);
			}
		}

		/// <summary>
		/// Keys are copied to a list first so that eventList.Remove inside the loop does not break
		/// the enumeration. EXEC has no case, so an executing event sits unchanged until its end
		/// callback sets END. For example, a start interval of 0.2 with frames of 0.1 s fires the
		/// action on the second frame.
		/// </summary>
		private void ExecEvent()
		{
			List<BattleCameraController.EventPriority> list = new List<BattleCameraController.EventPriority>(this.eventList.Keys);
			for (int num = list.Count - 1; num >= 0; num--)
			{
				BattleCameraController.CameraEvent cameraEvent = this.eventList[list[num]];
				switch (cameraEvent.state)
				{
				case BattleCameraController.EventState.WAIT:
					cameraEvent.startInterval -= Time.deltaTime;
					if (cameraEvent.startInterval <= 0f)
					{
						cameraEvent.startInterval = 0f;
						cameraEvent.state = BattleCameraController.EventState.EXEC;
						if (cameraEvent.action != null)
						{
							// The action receives a callback that marks the event END, which
							// starts the end-interval countdown; if the callback is never called,
							// the priority stays occupied.
							cameraEvent.action(delegate
							{
								cameraEvent.state = BattleCameraController.EventState.END;
							});
						}
					}
					break;
				case BattleCameraController.EventState.END:
					cameraEvent.endInterval -= Time.deltaTime;
					if (cameraEvent.endInterval <= 0f)
					{
						cameraEvent.endInterval = 0f;
						this.eventList.Remove(list[num]);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Called every frame. Because AddEvent rejects a duplicate AUTO_ROTATION, only one
		/// rotation is queued at a time, and with zero intervals a new one is queued right after
		/// the previous one is removed.
		/// </summary>
		private void EventAutoRotation()
		{
			if (!this.isDrag)
			{
				AddEvent(BattleCameraController.EventPriority.AUTO_ROTATION, 0f, 0f, delegate(UnityAction endCallback)
				{
					int time = 14;
					// The target yaw alternates between the limits. With LimitAngle (-20, 20, 20,
					// -1) and Angle.y 0, 0 < 20 picks 20; once at 20 it picks xMin -20, then 20
					// again.
					Vector2 vector = new Vector2(-1f, base.view.LimitAngle.xMin);
					if (base.view.Angle.y < base.view.LimitAngle.width)
					{
						vector = new Vector2(-1f, base.view.LimitAngle.width);
					}
					base.view.CameraRotation(vector, time, "easeOutCubic", delegate
					{
						endCallback();
					});
				});
			}
		}

		/// <summary>
		/// The focus point sits 2.5 below the face emitter, and the view snaps there with zero-time
		/// tweens. RemoveAllEvent comes before those tweens because it stops any iTween on the view
		/// and the look target.
		/// </summary>
		public void SetStartEvent(CharacterBaseView _targetView)
		{
			Vector3 position = _targetView.FaceEmitter.position;
			position.y = _targetView.FaceEmitter.transform.position.y - 2.5f;
			this.RemoveAllEvent();
			// Hips drives FollowObjectHeight until the event's rotation completes and clears it.
			this.complianceView = _targetView.Hips;
			base.view.CameraMove(position, 0f, "easeOutSine");
			base.view.CameraRotation(new Vector2(-1f, base.view.LimitAngle.width - 20f), 0f, "easeOutSine");
			base.view.CameraZoomInOut(19f, 0f, "easeOutSine");
			// The event zooms in to 8.25 and shakes, then rotates to yaw 10 over 1.8. It then
			// returns to centerPosition at zoom 19 and ends; the end interval of 1 keeps WAVE_INIT
			// occupied one more second.
			AddEvent(BattleCameraController.EventPriority.WAVE_INIT, 0f, 1f, delegate(UnityAction endCallback)
			{
				base.view.CameraZoomInOut(8.25f, 0.5f, "easeOutSine", delegate
				{
					base.view.CameraShake(0f, 0.5f, 1f, 0f, "linear", null);
				});
				base.view.CameraRotation(new Vector3(-1f, 10f), 1.8f, "easeOutSine", delegate
				{
					base.view.isShake = false;
					this.complianceView = null;
					base.view.CameraZoomInOut(19f, 1f, "easeOutSine");
					base.view.CameraMove(base.centerPosition, 1f, "easeOutSine");
					base.view.CameraRotation(new Vector2(-1f, base.view.LimitAngle.width - 20f), 1f, "easeOutSine");
					endCallback();
				});
			});
		}

		/// <summary>
		/// Same flow as SetStartEvent, but the view starts closer at 7.25 with shake on, the event
		/// starts after 0.2, and the camera pulls out to 23.5 before it returns to centre.
		/// </summary>
		public void SetTransEvent(CharacterBaseView _targetView)
		{
			Vector3 position = _targetView.FaceEmitter.position;
			position.y = _targetView.FaceEmitter.transform.position.y - 2.5f;
			this.RemoveAllEvent();
			base.view.isShake = true;
			base.view.CameraMove(position, 0f, "easeOutSine");
			base.view.CameraRotation(new Vector2(-5f, base.view.LimitAngle.width - 20f), 0f, "easeOutSine");
			base.view.CameraZoomInOut(7.25f, 0f, "easeOutSine");
			this.complianceView = _targetView.Hips;
			AddEvent(BattleCameraController.EventPriority.WAVE_INIT, 0.2f, 1f, delegate(UnityAction endCallback)
			{
				base.view.CameraZoomInOut(23.5f, 0.8f, "easeOutSine");
				base.view.CameraRotation(new Vector3(5f, 0f), 1f, "easeOutSine", delegate
				{
					this.complianceView = null;
					base.view.isShake = false;
					base.view.CameraZoomInOut(19f, 1f, "easeOutSine");
					base.view.CameraMove(base.centerPosition, 1f, "easeOutSine");
					base.view.CameraRotation(new Vector2(-1f, base.view.LimitAngle.width - 20f), 1f, "easeOutSine");
					endCallback();
				});
			});
		}

		/// <summary>
		/// A plain attack is ignored while an ACTION_SKILL or AUTO_SKILL event is queued. Otherwise
		/// all events are cleared and one event is queued that moves to the target, holds, and then
		/// returns to centre.
		/// </summary>
		public void SetAttackEvent(CharacterBaseView _targetView, bool _isActionSkill = false)
		{
			BattleCameraController.EventPriority priority = _isActionSkill ? BattleCameraController.EventPriority.ACTION_SKILL : BattleCameraController.EventPriority.ATTACK;
			if (!_isActionSkill && (this.eventList.ContainsKey(BattleCameraController.EventPriority.ACTION_SKILL) || this.eventList.ContainsKey(BattleCameraController.EventPriority.AUTO_SKILL)))
			{
				return;
			}
			this.RemoveAllEvent();
			CharacterController charController = _targetView.GetCharacterController;
			Vector3 _newCameraPos = _targetView.transform.position;
			// Keeps the target's x and z but the centre height, so the camera moves level.
			_newCameraPos.y = this.centerPosition.y;
			AddEvent(priority, 0f, 1f, delegate(UnityAction endCallback)
			{
				base.view.CameraMove(_newCameraPos, 0.5f, "easeOutSine");
				// Zoom grows with the collider radius read when the event runs: a radius of 0.6
				// gives 0.4 + 7.5 = 7.9, and a radius of 1.2 gives 8.3.
				base.view.CameraZoomInOut((charController.radius / 0.6f * 0.4f) + 7.5f, 0.5f, "easeOutSine");
				base.view.CameraRotation(new Vector2(-1f, base.view.LimitAngle.width - 20f), 0.5f, "easeOutSine", delegate
				{
					base.view.CameraZoomInOut(19f, 1f, "easeOutSine");
					base.view.CameraMove(base.centerPosition, 1f, "easeOutSine");
					endCallback();
				});
			});
		}

		/// <summary>
		/// Unlike the other events, this one stays close on the boss after ending;
		/// EndActionSkillEvent does the return to centre.
		/// </summary>
		public void SetBossActionSkillEvent(CharacterBaseView _targetView)
		{
			Vector3 _newCameraPos = _targetView.FaceEmitter.position;
			_newCameraPos.y = _targetView.FaceEmitter.transform.position.y - 2f;
			this.RemoveAllEvent();
			base.view.isShake = true;
			this.complianceView = _targetView.Hips;
			base.view.CameraRotation(new Vector2(-1f, base.view.LimitAngle.width - 20f), 0f, "easeOutSine");
			AddEvent(BattleCameraController.EventPriority.ACTION_SKILL, 0f, 1f, delegate(UnityAction endCallback)
			{
				base.view.CameraMove(_newCameraPos, 0.8f, "easeOutSine");
				base.view.CameraRotation(new Vector3(-5f, 0f), 0.8f, "easeOutSine");
				base.view.CameraZoomInOut(7.25f, 0.8f, "easeOutSine", delegate
				{
					endCallback();
				});
			});
		}

		/// <summary>
		/// Acts only while the ACTION_SKILL entry is still in eventList, which is up to one second
		/// after that event ends. It snaps back instantly and leaves the entry in place.
		/// </summary>
		public void EndActionSkillEvent()
		{
			if (this.eventList.ContainsKey(BattleCameraController.EventPriority.ACTION_SKILL))
			{
				base.view.isShake = false;
				this.complianceView = null;
				base.view.CameraZoomInOut(19f, 0f, "easeOutExpo");
				base.view.CameraMove(base.centerPosition, 0f, "easeOutExpo");
				base.view.CameraRotation(new Vector2(-1f, base.view.LimitAngle.width - 20f), 0f, "easeOutExpo");
			}
		}

		/// <summary>
		/// Each frame the look target's y is set from the followed height, floored at 0.5, and x
		/// and z are kept. A look target below that height is placed at the height plus
		/// smoothDeltaTime * 0.5; one above it is placed at the height minus that amount. For
		/// example, with a followed y of 3, a look y of 1 and a delta of 0.02, the new y is 3.01.
		/// </summary>
		private void FollowObjectHeight()
		{
			if (!(this.complianceView != null))
			{
				return;
			}
			Vector3 position = base.view.lookTarget.transform.position;
			position.y = Mathf.Max(this.complianceView.position.y, 0.5f);
			if (base.view.lookTarget.transform.position.y < position.y)
			{
				position.y = Mathf.Max(position.y += Time.smoothDeltaTime * 0.5f, 0.5f);
				base.view.lookTarget.transform.position = position;
			}
			else if (base.view.lookTarget.transform.position.y > position.y)
			{
				position.y = Mathf.Max(position.y -= Time.smoothDeltaTime * 0.5f, 0.5f);
				base.view.lookTarget.transform.position = position;
			}
		}

		/// <summary>
		/// EventAutoRotation runs after ExecEvent, so an AUTO_ROTATION entry removed this frame is
		/// queued again in the same frame.
		/// </summary>
		public override void Run()
		{
			base.Run();
			this.ExecEvent();
			this.FollowObjectHeight();
			this.EventAutoRotation();
		}

		/// <summary>
		/// Because Angle.x is -1, the else branch runs with t = (-1 - (-1)) / (23.5 - (-1)) = 0, so
		/// the centre height is lookTargetYbottom, 1.5. centerPosition is where every event returns
		/// the camera.
		/// </summary>
		public override void CreateCameraTarget(Transform _parent, Vector3 _position)
		{
			base.view.Distance = 19f;
			base.view.ZoomMax = 20.5f;
			base.view.ZoomMin = 16f;
			base.view.Angle = new Vector2(-1f, 0f);
			base.view.LimitAngle = new Rect(-20f, 20f, 20f, -1f);
			base.view.lookTargetYbottom = 1.5f;
			Vector3 _position2 = _position;
			if (base.view.Angle.x >= 23.5f)
			{
				_position2.y = base.view.lookTargetYtop;
			}
			else
			{
				float t = (base.view.Angle.x - base.view.LimitAngle.height) / (23.5f - base.view.LimitAngle.height);
				_position2.y = Mathf.Lerp(base.view.lookTargetYbottom, base.view.lookTargetYtop, t);
			}
			base.centerPosition = _position2;
			base.CreateCameraTarget(_parent, _position2);
		}

		/// <summary>
		/// Yaw is 90 per step, wrapped once at 360, and the limits are set to yaw - 20 (xMin) and
		/// yaw + 20 (width). For step 1, 90 - 30 = 60 gives 40..80; for step 2, 180 - 330 = -150
		/// gives -170..-130. The rotation is applied instantly.
		/// </summary>
		public void UpdateCameraAngle(int _position)
		{
			float num = 90 * _position;
			if (num >= 360f)
			{
				num -= 360f;
			}
			switch (_position)
			{
			case 0:
				base.view.LimitAngle = new Rect(-20f, 20f, 20f, -1f);
				base.view.Angle = new Vector2(-1f, 0f);
				break;
			case 1:
			{
				num -= 30f;
				float xMin = num + -20f;
				float width = num + 25f - 5f;
				base.view.LimitAngle = new Rect(xMin, 20f, width, -1f);
				base.view.Angle = new Vector2(-1f, num);
				break;
			}
			default:
			{
				num += -330f;
				float xMin = num + -20f;
				float width = num + 25f - 5f;
				base.view.LimitAngle = new Rect(xMin, 20f, width, -1f);
				base.view.Angle = new Vector2(-1f, num);
				break;
			}
			}
			base.view.CameraRotation(base.view.Angle, 0f, "linear");
		}

		/// <summary>
		/// Returns Vector3.zero when Init found no ResultCameraTarget. Otherwise it sets the result
		/// target's height to 0.7, and Random.Range(0, 2) picks animator 0 or 1 with equal odds. It
		/// moves that path to the look target, plays it, and returns the last path point's world
		/// position plus _lookTarget.
		/// </summary>
		public Vector3 BattleWinCameraEvent(Vector3 _lookTarget)
		{
			if (this.resultTarget == null)
			{
				return Vector3.zero;
			}
			Vector3 position = _lookTarget;
			position.y = 0.7f;
			this.resultTarget.transform.position = position;
			int num = 0;
			if (UnityEngine.Random.Range(0, 2) != 0)
			{
				num = 1;
			}
			this.cameraPathAnimators[num].gameObject.transform.position = _lookTarget;
			this.cameraPathAnimators[num].Play();
			CameraPathPointList component = this.cameraPathAnimators[num].GetComponent<CameraPathPointList>();
			CameraPathPoint cameraPathPoint = component[component.numberOfPoints - 1];
			return cameraPathPoint.worldPosition + _lookTarget;
		}
	}
}
