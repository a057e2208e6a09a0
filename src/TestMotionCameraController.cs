/*
 * A camera controller whose cameraMode field decides what a touch drag does: ROTATION and
 * COMPLIANCE turn the view angle, MOVE1 slides the look target across X and Z, and MOVE2 slides it
 * across X and Y. Init sets distance and zoom limits and stores the camera type from the battle
 * settings, and Run refreshes the main camera and then lifts it one unit.
 */
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// カメラ操作を別のプロジェクトで確認していたものを持ってきた
	/// </summary>
	public class TestMotionCameraController : CameraController
	{
		/// <summary>
		/// カメラ操作の状態
		/// </summary>
		public enum CameraType{
			ROTATION,
			MOVE1,
			MOVE2,
			/// <summary>
			/// In touch handling this mode takes the same branch as ROTATION.
			/// </summary>
			COMPLIANCE,
		}
		/// <summary>
		/// 汎用
		/// </summary>
		public CameraType cameraMode = CameraType.ROTATION;


		public void Init ()
		{
			base.Init ();

			// This stores the camera type from QuestBattleSetting into prevCameraType.
			prevCameraType = QuestBattleSetting.GetCameraType ();

			// The starting distance of 5 lies inside the zoom range of 4 to 7.
			view.Distance = 5.0f;
			view.ZoomMin = 4.0f;
			view.ZoomMax = 7.0f;

			view.Angle = new Vector2(0.0f, 0.0f);
		}


		public override void CreateCameraTarget (Transform _parent, Vector3 _position)
		{
			view.CreateCameraTarget(_parent, _position);
		}


		public override void Run ()
		{
			view.MainCameraUpdate ();
			// The offset is added after MainCameraUpdate, so the camera ends one world unit above
			// the position that update set.
			view.transform.position += Vector3.up;
		}

		/// <summary>
		/// タッチ時に実行する処理
		/// </summary>
		/// <param name="_dragDelta"></param>
		public override void NotifyTouchStartEvent (Vector2 _dragDelta)
		{
			// A horizontal drag changes the y angle, and a vertical drag changes the x angle with
			// its sign flipped. On a 1500-pixel-wide screen the speed is 0.1, so a 100-pixel drag
			// turns the view 10 units.
			if (cameraMode == CameraType.ROTATION || cameraMode == CameraType.COMPLIANCE)
			{
				Vector2 _oldAngle = view.Angle;
				// 画面サイズに依存しないように正規化
				float _speed = 150.0f / Screen.width;
				// タッチした分回転（横）
				_oldAngle.y += _dragDelta.x * _speed;
				// タッチした分回転（縦）
				_oldAngle.x -= _dragDelta.y * _speed;
				// 新しい角度を適用する
				view.CameraRotation(
					_oldAngle
					,
					0.0f,
					"linear",
					null);
			}
			else if (cameraMode == CameraType.MOVE1)
			{
				// The same speed is divided by 5 here, so a 100-pixel drag on a 1500-pixel screen
				// moves the target 2 units.
				Vector3 _prevPos = view.lookTarget.transform.position;
				// 画面サイズに依存しないように正規化
				float _speed = 150.0f / Screen.width;
				// タッチした分移動（横）
				_prevPos.x += _dragDelta.x * _speed / 5.0f;
				// タッチした分移動（縦）
				_prevPos.z += _dragDelta.y * _speed / 5.0f;
				// 新しい位置を適用する
				view.lookTarget.transform.position = _prevPos;
			}
			else if (cameraMode == CameraType.MOVE2)
			{
				Vector3 _prevPos = view.lookTarget.transform.position;
				// 画面サイズに依存しないように正規化
				float _speed = 150.0f / Screen.width;
				// タッチした分移動（横）
				_prevPos.x += _dragDelta.x * _speed / 5.0f;
				// タッチした分移動（縦）
				_prevPos.y += _dragDelta.y * _speed / 5.0f;
				// 新しい位置を適用する
				view.lookTarget.transform.position = _prevPos;
			}

			// タッチした
			isDrag = true;

		}
	}
}
