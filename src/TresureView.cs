/*
 * Instantiates a chest under the battle world, registers its controller for the child's fade
 * events, and slides the chest a short random distance once it is placed. SetPosition starts the
 * slide, and Update moves the chest each frame until it arrives.
 */
using System;
using UnityEngine;

namespace Saga
{
	public class TresureView : ActorView
	{
		private UnityEngine.Vector3 endPos = UnityEngine.Vector3.zero;

		private UnityEngine.Vector3 startPos = UnityEngine.Vector3.zero;

		private float changeTime;

		private float distanceTimer;

		[HideInInspector]
		private CharacterEffect body;

		public TresureChildView childView;

		public static TresureView Create(UnityEngine.Object _treasureBoxAsset)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(_treasureBoxAsset) as GameObject;
			TresureView view = gameObject.GetComponent<TresureView>();
			// Requires a scene object named "BattleWorld" with a BattleWorldView.
			BattleWorldView battleWorldView = GameObject.Find("BattleWorld").GetComponent<BattleWorldView>();
			view.transform.SetParent(battleWorldView.transform, false);
			return view;
		}

		public void SetParent(UnityEngine.Transform _parent)
		{
			base.transform.SetParent(_parent, false);
		}

		public override void Init(ActorModel _model, ActorController _contoller)
		{
			base.Init(_model, _contoller);
			this.childView = base.transform.Find("holybox").GetComponent<TresureChildView>();
			this.childView.Init(null, null);
			// This registration is how the controller receives NotifyFadeStart and NotifyFadeEnd.
			this.childView.notify.AddListener(_contoller);
			Renderer renderer = base.GetComponentInChildren<SkinnedMeshRenderer>();
			if (renderer == null)
			{
				renderer = base.GetComponentInChildren<MeshRenderer>();
			}
			// A skinned mesh is preferred; the CharacterEffect added to it handles the pause
			// blackout colours.
			this.body = renderer.gameObject.AddComponent<CharacterEffect>();
		}

		public override void Dispose()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}

		public override void SetPauseColor(int _state)
		{
			this.body.OnBlackOut(_state);
		}

		public override void SetResumeColor(int _state)
		{
			this.body.OnBlackOutEnd(_state);
		}

		public void SetDisable()
		{
			base.gameObject.SetActive(false);
		}

		public void SetPosition(Vector3 _pos)
		{
			base.transform.position = _pos;
			// Random.Range with ints excludes the maximum, so the angle runs from -90 to 89
			// degrees. An angle of 0 with distance 2 gives an end point 2 units along +x.
			int degrees = UnityEngine.Random.Range(-90, 90);
			float angle = degrees / 180f * Mathf.PI;
			float distance = UnityEngine.Random.Range(1f, 3f);
			Vector2 offset;
			offset.x = Mathf.Cos(angle) * distance;
			offset.y = Mathf.Sin(angle) * distance;
			this.distanceTimer = 0f;
			this.changeTime = 0.7f;
			this.endPos = base.transform.position + new Vector3(offset.x, 0f, offset.y);
			this.startPos = base.transform.position;
		}

		public void Update()
		{
			if (this.changeTime <= 0f)
			{
				return;
			}
			// distanceTimer is the 0–1 progress, so the slide takes 0.7 s whatever the frame rate.
			this.distanceTimer += Time.deltaTime / this.changeTime;
			this.distanceTimer = Mathf.Min(this.distanceTimer, 1f);
			Vector3 vector = Vector3.Lerp(this.startPos, this.endPos, this.distanceTimer);
			// Height comes from the current transform, so only x and z slide.
			base.transform.position = new Vector3(vector.x, base.transform.position.y, vector.z);
			if (this.distanceTimer >= 1f)
			{
				this.endPos = UnityEngine.Vector3.zero;
				// A changeTime of 0 idles Update until the next SetPosition.
				this.changeTime = 0f;
			}
		}
	}
}
