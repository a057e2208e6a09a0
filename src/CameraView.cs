/*
 * Keeps a camera orbiting a separate look-target object. The camera sits `distance` units from the
 * target, in the direction set by the pitch/yaw pair in `angle`, with an optional roll from
 * `angleZ`; `MainCameraUpdate` must run each frame to apply these. Moves, zooms and both kinds of
 * rotation are iTween value tweens that write into the target's position, `distance`, `angle` or
 * `angleZ`. Each kind has a busy flag, a named tween and one pending end callback, and a new
 * request of the same kind stops the running one and fires its callback first. Shakes jitter the
 * target and can switch on the radial blur.
 */
using System.Collections;
using System;
using UnityEngine;
using Saga;

namespace Saga
{
	public class CameraView : MonoBehaviour, IDisposable
	{
		public delegate void CameraEventDelegate();

		/// <summary>
		/// Fetched in Init only when the quality setting is 2 or higher; otherwise it stays null
		/// and every blur toggle in this class is skipped.
		/// </summary>
		CameraBlurRadial cameraBlurRadial;

		/// <summary>
		/// Point the camera orbits and looks at. It is made by CreateCameraTarget and must exist
		/// before MainCameraUpdate, the position getters/setters, shakes or moves, since those use
		/// it without a null check.
		/// </summary>
		[UnityEngine.HideInInspector]
		public GameObject lookTarget;

		//カメラの通知的な
		public bool isMove {
			get ;
			private set ;
		}
		public bool isRotation {
			get ;
			private set ;
		}
		public bool isZoom {
			get ;
			private set ;
		}
		public bool isRotationZ {
			get ;
			private set ;
		}

		/// <summary>
		/// Roll in degrees applied after LookAt; 0 means LookAt's own roll is kept.
		/// </summary>
		private float angleZ = 0.0f;
		public float AngleZ {
			get { return angleZ; }
			set { angleZ = value; }
		}

		float distance = 9.5f;//ターゲットとのカメラ間の距離
		public float Distance {
			get { return distance; }
			set { distance = value; }
		}
		Vector2 angle = new Vector2(5, 25);//カメラの角度　上下左右
		public Vector2 Angle {
			get { return angle; }
			set { angle = value; }
		}
		/// <summary>
		/// Only height (5 by default) is read in this class: UpdateLookTargetY treats it as the
		/// pitch at which the target sits at its lowest height.
		/// </summary>
		Rect limitAngle = new Rect(-20,30,25,5);//角度の制限　上下左右
		public Rect LimitAngle {
			get { return limitAngle; }
			set { limitAngle = value; }
		}

		float zoomMax = 11;//ズームインの制限
		public float ZoomMax {
			get { return zoomMax; } 
			set { zoomMax = value; }
		}
		float zoomMin = 6.5f;//ズームアウトの制限
		public float ZoomMin {
			get { return zoomMin; } 
			set { zoomMin = value; }
		}

		/// <summary>
		/// Each holds the end callback of the running tween of its kind and is cleared right after
		/// being invoked.
		/// </summary>
		CameraEventDelegate onMoveEndDelegate;
		CameraEventDelegate onZoomEndDelegate;
		CameraEventDelegate onRotationEndDelegate;
		CameraEventDelegate onRotationZEndDelegate;

		//シェイクしているか
		public bool isShake;

		public float cameraMoveY = 0.0f;

		public void Init()
		{
			isMove = false;
			isRotation = false;
			isZoom = false;
			isShake = false;

			int performanceSetting = PerformanceSetting.GetQuality();
			if(performanceSetting >= 2)
				cameraBlurRadial = GetComponent<CameraBlurRadial>();
		}

		public void Dispose()
		{
			//行列帳を２つ作ったときにタイトルに戻って
			//もう一回行列帳を作るとカメラのアニメーションが止まる
			//なので、行列帳が２つ以上あるキャラクターのカメラのアニメーションを止める

			if(this.gameObject.GetComponent<iTween>() != null)
			{
				iTween.Stop(this.gameObject);
			}
			
			if( lookTarget != null && lookTarget.GetComponent<iTween>() != null ) {
				iTween.Stop(lookTarget);
			}

		}

		public void CreateCameraTarget( Transform _parent, Vector3 _position)
		{
			//カメラのターゲット
			lookTarget = new GameObject("cameraTarget");
			// Parenting with worldPositionStays false and then setting the world position means
			// _position is read in world space, whatever the parent's transform.
			lookTarget.transform.SetParent(_parent, false);
			lookTarget.transform.position = _position;
		}

		/// <summary>
		/// スカイボックスの差し替え
		/// </summary>
		/// <param name="_stage">_stage.</param>
		public void SetSkyBox(StageScriptableObject _stage)
		{
			// An empty path leaves the current skybox material unchanged.
			if (string.IsNullOrEmpty(_stage.skyBoxPath))
			{
				return;
			}

			Skybox p = GetComponent<Skybox>();
			p.material = Singleton<ResourceManager>.Instance.Fetch( _stage.skyBoxPath ) as Material;
		}

		public GameObject GetLookTarget()
		{
			return lookTarget;
		}

		public Vector3 GetLookTargetPosition()
		{
			return lookTarget.transform.position;
		}

		public void SetLookTargetPosition( Vector3 _pos )
		{
			lookTarget.transform.position = _pos;
		}

		public void MainCameraUpdate()
		{
			Vector3 pos = lookTarget.transform.position;

            // Rotates the back offset (0,0,-distance) by pitch angle.x, then yaw angle.y. With the
            // defaults (5,25) and 9.5, the camera ends up 9.5 units from the target, about 0.83
            // units above it (9.5·sin 5°) and swung 25° around it.
            Vector3 move = Quaternion.Euler(angle.x , angle.y , 0) * new Vector3(0, 0f, -distance);
			transform.position = pos + move;
			transform.LookAt(lookTarget.transform);

			// LookAt sets its own roll, so the Euler z is overwritten only when a non-zero roll is
			// wanted.
			if (angleZ != 0.0f)
			{
				Quaternion q = transform.localRotation;
				Vector3 euler = q.eulerAngles;
				euler.z = angleZ;
				q.eulerAngles = euler;
				transform.localRotation = q;
			}
		}
		
		/// <summary>
		/// カメラのシェイク
		/// </summary>
		/// <param name="_x">_x.</param>
		/// <param name="_y">_y.</param> 
		/// <param name="_time">_time.</param> 
		/// <param name="_delay">_delay.</param>
		/// <param name="_endCallback">_endCallback.</param>
		/// <param name="easing">easing</param>
		public bool CameraShake( float _x, float _y, float _time, float _delay = 0.0f, string easing = "linear", System.Action _endCallback = null )
		{
			// A second shake while one runs is refused with false, and its callback is neither
			// stored nor called.
			if (isShake)
			{
				return false;
			}

			isShake = true;

			Hashtable hash = iTween.Hash(
				"time", _time,
				"delay", _delay,
				"oncomplete", new System.Action(() => {
					isShake = false;
					if (cameraBlurRadial != null)
						cameraBlurRadial.enabled = false;

					if(_endCallback != null)
						_endCallback();
				}),
				"easeType", easing
			);

			// A zero amount leaves that axis key out of the iTween hash.
			if (_x != 0.0f) {
				hash.Add("x", _x);
			}

			if (_y != 0.0f) {
				hash.Add("y", _y);
			}

			// The shake moves the look target, not the camera, so the camera follows it through
			// MainCameraUpdate.
			iTween.ShakePosition ( lookTarget, hash );

			if (cameraBlurRadial != null)
				cameraBlurRadial.enabled = true;

			return true;
		}

		/// <summary>
		/// カメラのブラー
		/// </summary>
		/// <param name="_enable"></param>
		/// <param name="_intensity">ブラーの強さ</param>
		/// <param name="_x">カメラのX移動</param>
		/// <param name="_y">カメラのY移動</param>
		public void CameraBlur(bool _enable, float _intensity = 0.0f, float _x = 0.0f, float _y = 0.0f)
		{
			if (cameraBlurRadial != null)
			{
				cameraBlurRadial.enabled = _enable;

				// Zero intensity or move values mean keep the current setting, so this method
				// cannot set them to zero.
				if (_intensity != 0.0f)
					cameraBlurRadial.intensity = _intensity;

				if (_x != 0.0f)
					cameraBlurRadial.moveX = _x;
				
				if (_y != 0.0f)
					cameraBlurRadial.moveY = _y;
			}
		}

		/// <summary>
		/// カメラのズーム ( _time == 0.0f で即座に切り替え )
		/// </summary>
		/// <param name="_to"></param>
		/// <param name="_time"></param>
		/// <param name="easing"></param>
		/// <param name="_onEndDelegate"></param>
		/// <param name="_delay"></param>
		public void CameraZoomInOut( float _to, float _time, string easing = "linear", CameraEventDelegate _onEndDelegate = null, float _delay = 0.0f )
		{
			// A running zoom is stopped and its pending callback fired before the new request
			// takes over.
			if (isZoom)
			{
				iTween.StopByName("zoom");

				if(onZoomEndDelegate != null)
				{
					onZoomEndDelegate();
					onZoomEndDelegate = null;
				}
			}

			// A zero time applies the distance at once and calls the new callback synchronously,
			// without setting isZoom.
			if (_time == 0.0f)
			{
				distance = _to;

				if(_onEndDelegate != null)
				{
					_onEndDelegate();
					_onEndDelegate = null;
				}

				return;
			}

			this.onZoomEndDelegate = _onEndDelegate;

			//通知true
			isZoom = true;

			// Tweens distance, which MainCameraUpdate reads each frame, so the camera glides
			// between the old and new value.
			iTween.ValueTo( this.gameObject, iTween.Hash(
				"delay", _delay,
				"from" , distance,
				"to" , _to,
				"time", _time,
				"name", "zoom",
				"easeType", easing,
				"onupdate", new System.Action<System.Object>( (value) => {
					distance = (float)value;
				}),
				"oncomplete", new System.Action(() => {
					
					//通知false;
					isZoom = false;

					if(onZoomEndDelegate != null)
					{
						onZoomEndDelegate();
						onZoomEndDelegate = null;
					}
				})
			));
		}

		/// <summary>
		/// カメラの移動
		/// </summary>
		/// <param name="_pos"></param>
		/// <param name="_time"></param>
		/// <param name="easing"></param>
		/// <param name="_onEndDelegate"></param>
		public void CameraMove( Vector3 _pos , float _time , string easing = "linear", CameraEventDelegate _onEndDelegate = null )
		{
			if (isMove)
			{
				iTween.StopByName("move");
				isMove = false;

				if(onMoveEndDelegate != null)
				{
					onMoveEndDelegate();
					onMoveEndDelegate = null;
				}
			}

			// A zero time snaps the target and calls the callback synchronously, without storing
			// it.
			if (_time == 0.0f)
			{
				lookTarget.transform.position = _pos;

				if(_onEndDelegate != null)
				{
					_onEndDelegate();
				}

				return;
			}


			this.onMoveEndDelegate = _onEndDelegate;

			Vector3 fromPos = lookTarget.transform.position;

			isMove = true;
			// The tween is attached to the look target and rewrites its position on each update.
			iTween.ValueTo( lookTarget, iTween.Hash(
				"from" , fromPos,
				"to" , _pos,
				"time", _time,
				"name", "move",
				"easeType", easing,
				"onupdate", new System.Action<System.Object>( (value) => {
					Vector3 pos = (Vector3)value;
					lookTarget.transform.position = pos;
				}),
				"oncomplete", new System.Action(() => {
					
					//通知false;
					isMove = false;

					// After the callback, the target is set exactly to _pos.
					if(onMoveEndDelegate != null)
					{
						onMoveEndDelegate();
						onMoveEndDelegate = null;
					}

					Vector3 pos = _pos;
					lookTarget.transform.position = pos;
				})
			));	
		}

		/// <summary>
		/// カメラの回転
		/// </summary>
		/// <param name="_to"></param>
		/// <param name="_time"></param>
		/// <param name="easing"></param>
		/// <param name="_onEndDelegate"></param>
		public void CameraRotation( Vector3 _to, float _time , string easing = "linear", CameraEventDelegate _onEndDelegate = null  )
		{
			if(isRotation)
			{
				iTween.StopByName("rotation");
				isRotation = false;

				if(onRotationEndDelegate != null)
				{
					onRotationEndDelegate();
					onRotationEndDelegate = null;
				}
			}

			// A zero time sets pitch and yaw directly, calls the callback, then re-derives the
			// target height from the new pitch.
			if (_time == 0.0f)
			{
				angle.x = _to.x;
				angle.y = _to.y;

				if(_onEndDelegate != null)
				{
					_onEndDelegate();
				}

				UpdateLookTargetY();

				return;
			}

			this.onRotationEndDelegate = _onEndDelegate;

			isRotation = true;
			// angle widens to a Vector3 with z 0; the tweened Vector3 is narrowed back in
			// onupdate, dropping z.
			Vector3 fromPos = angle;
			iTween.ValueTo( this.gameObject, iTween.Hash(
				"from" , fromPos,
				"to" , _to,
				"time", _time,
				"name", "rotation",
				"easeType", easing,
				"onupdate", new System.Action<System.Object>( (value) => {
					angle = (Vector3)value;

					// The target height follows the pitch during the rotation, except while a move
					// runs, when UpdateLookTargetY returns early.
					UpdateLookTargetY();
				}),
				"oncomplete", new System.Action(() => {
					
					//通知false;
					isRotation = false;

					if(onRotationEndDelegate != null)
					{
						onRotationEndDelegate();
						onRotationEndDelegate = null;
					}
				})
			));	
		}


		/// <summary>
		/// カメラのZ軸の回転
		/// </summary>
		/// <param name="_to"></param>
		/// <param name="_time"></param>
		/// <param name="easing"></param>
		/// <param name="_onEndDelegate"></param>
		public void CameraRotationZ(float _to, float _time, string easing = "linear", CameraEventDelegate _onEndDelegate = null )
		{
			if(isRotationZ)
			{
				iTween.StopByName("rotationZ");
				isRotationZ = false;

				if(onRotationZEndDelegate != null)
				{
					onRotationZEndDelegate();
					onRotationZEndDelegate = null;
				}
			}

			if (_time == 0.0f)
			{
				angleZ = _to;

				if(_onEndDelegate != null)
				{
					_onEndDelegate();
				}

				return;
			}

			this.onRotationZEndDelegate = _onEndDelegate;

			isRotationZ = true;
			// Tweens the roll value that MainCameraUpdate applies when it is non-zero.
			iTween.ValueTo( this.gameObject, iTween.Hash(
				"from" , angleZ,
				"to" , _to,
				"time", _time,
				"name", "rotationZ",
				"easeType", easing,
				"onupdate", new System.Action<System.Object>( (value) => {
					angleZ = (float)value;
				}),
				"oncomplete", new System.Action(() => {
					
					//通知false;
					isRotationZ = false;

					if(onRotationZEndDelegate != null)
					{
						onRotationZEndDelegate();
						onRotationZEndDelegate = null;
					}
				})
			));	
		}

		/// <summary>
		/// Target heights for high pitch (top) and low pitch (bottom); other controllers overwrite
		/// them.
		/// </summary>
		public float lookTargetYtop = 0.08f;
		public float lookTargetYbottom = 0.9f;

		/// <summary>
		/// Sets the target's height from the pitch. At 23.5° or more, y snaps to lookTargetYtop.
		/// Below that, rate = (angle.x − limitAngle.height)/(23.5 − height). With height 5 and
		/// pitch 14.25, rate is 0.5 and y2 = Lerp(0.9, 0.08, 0.5) = 0.49. Lerp clamps rate, so a
		/// pitch of 5 or less gives the bottom value. SmoothDamp, with velocity reset to 0 on each
		/// call, moves y only part of the way toward y2 per call.
		/// </summary>
		private void UpdateLookTargetY()
		{
			// Skipped while a move tween owns the target's position.
			if (isMove)
			{
				return;
			}

			if (lookTarget == null)
			{
				return;
			}

			Vector3 pos = lookTarget.transform.position;
			if (angle.x >= 23.5f)
			{
				pos.y = lookTargetYtop;
			} else {
				float rate = (angle.x - limitAngle.height) / (23.5f - limitAngle.height);
				float y2 = Mathf.Lerp(lookTargetYbottom, lookTargetYtop, rate);
				float currentVelocity = 0.0f;
				pos.y = Mathf.SmoothDamp(pos.y, y2, ref currentVelocity, 0.1f, 1.0f);

			}

			lookTarget.transform.position = pos;
		}

		void OnTriggerEnter(Collider col)
		{
			// Objects on the CI or FieldObject layers that enter the camera's trigger are moved,
			// children included, to FieldObjectMask; other layers are ignored.
			int layerFieldObject = LayerMask.NameToLayer("FieldObject");

			int layerciMask = LayerMask.NameToLayer("CI");
			if (col.gameObject.layer != layerciMask && col.gameObject.layer != layerFieldObject)
				return;

			col.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObjectMask"));
		}

		/// <summary>
		/// On exit, anything on FieldObjectMask goes back to FieldObject, including objects that
		/// entered on CI.
		/// </summary>
		void OnTriggerExit(Collider col)
		{
			int layerMask = LayerMask.NameToLayer("FieldObjectMask");
			if (col.gameObject.layer != layerMask)
				return;

			col.gameObject.SetLayerRecursively(LayerMask.NameToLayer("FieldObject"));
		}

		void OnDrawGizmos()
		{
			if (lookTarget == null)
			{
				return;
			}
		}

	}
}
