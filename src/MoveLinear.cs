/*
 * Flies the object in a straight line toward a target set by SetTarget, at 10 units per second
 * times Speed, with each frame's time step capped at 0.05 s. It ends when within 0.5 units of the
 * target's x/z point at height 1, after 4 s in total, or when the target is missing or inactive.
 * On ending it runs OnUpdateEndDelegate and disposes itself: it is released through EffectCore
 * when one is attached, otherwise destroyed. Pausing stops both the movement and the 4-second
 * clock.
 */
using UnityEngine;
using System;


namespace Saga {
	public class MoveLinear : ActorView {






		public System.Action OnUpdateEndDelegate = () => { };

		private UnityEngine.Vector3 velocity = UnityEngine.Vector3.zero;
		private int velocityVector = 10;
		private float speed = 1.0f;

		private Transform target;
		private bool isPause = false;
		private float totalTime = 0.0f;




		public float Speed{
			get{ return speed; }
			set{ speed = value; }
		}

		public override void Init(ActorModel _model , ActorController _contoller){
			totalTime = 0.0f;
			isPause = false;
		}

		public override void Dispose(){
			base.Dispose();

			EffectCore effectCore = gameObject.GetComponent<EffectCore>();
			if( effectCore != null ){
				effectCore.Release();
			}else{
				Destroy( gameObject );
			}
		}

		// 一時停止のオン
		public override void OnPause(){
			isPause = true;
		}

		// 一時停止のオフ
		public override void OnResume(){
			isPause = false;
		}

		private void Update(){
			if( isPause == true ){
				return;
			}

			totalTime += Time.deltaTime;
			if( target != null && target.gameObject.activeSelf == true ){
				float deltaTime = Mathf.Min( Time.deltaTime * speed , 0.05f );
				transform.position += velocity * deltaTime;

				Vector3 targetPos = new Vector3( target.position.x , 1.0f , target.position.z );
				if( totalTime < 4.0f && 0.5f < Vector3.Distance( transform.position , targetPos ) ) {
					return ;
                }
			}

			OnUpdateEndDelegate();
			this.Dispose();
		}

		public void SetTarget( Transform _target ){
			Vector3 targetPos = new Vector3( _target.position.x , 1.0f , _target.position.z );
			velocity = targetPos - transform.position;
			// The direction is fixed here; if the target moves later, only the stop-distance check
			// follows it.
			velocity = velocity.normalized * velocityVector;

			target = _target;
			transform.LookAt( targetPos );
		}

	}


}
