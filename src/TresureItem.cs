/*
 * Moves an item from where MoveStart finds it to a destination over half a second with a quadratic
 * ease-in on x and y. It then calls the optional end callback and destroys itself. If the parent
 * object is inactive when MoveStart runs, the move is skipped and the callback fires at once.
 */
using UnityEngine;
using System;

namespace Saga {
	public class TresureItem : MonoBehaviour{

		System.Action endCallBack;
		Vector3 destination = Vector3.zero;
		Vector3 startPos = Vector3.zero;
		float timer;
		int phase;

		void Awake(){}

		void Dispose(){
			// Stops any running iTween on the object before destroying it.
			iTween.Stop(this.gameObject);
			Destroy(this.gameObject);
		}

		public void SetParent(Transform _parent){
			transform.SetParent(_parent,false);
			transform.localScale = Vector3.one;
		}

		public void SetPosition( Vector3 pos ){
			transform.position = pos;
		}

		public void MoveStart( Vector3 _pos , System.Action _end = null ){
			destination = _pos;
			endCallBack = _end;
			startPos = transform.position;

			// Reads the parent, so the item must be parented, for example through SetParent,
			// before MoveStart.
			bool isActive = transform.parent.gameObject.activeSelf;
			if( isActive == false ){
				OnMoveEnd();
			}
		}

		private void OnMoveEnd(){
			if( endCallBack != null ){
				endCallBack();
			}
			Dispose();
		}


		public void Update(){
			switch( phase ){
			case 0:
				this.timer += Time.deltaTime;

				var _p = this.transform.position;
				// timer × 2 maps 0–0.5 s onto 0–1; at 0.25 s the eased progress is 0.5² = 0.25 of
				// the way. z is left unchanged.
				_p.x = this.easeInQuad( startPos.x , this.destination.x , this.timer * 2.0f );
				_p.y = this.easeInQuad( startPos.y , this.destination.y , this.timer * 2.0f );
				this.transform.position = _p;

				if( this.timer >= 0.5f ) {
					OnMoveEnd();
				}
				break;
			}
		}

		/// <summary>
		/// Returns start + (end − start) × value². For example, start 0, end 10 and value 0.5 give
		/// 2.5.
		/// </summary>
		private float easeInQuad( float start , float end , float value){
			end -= start;
			return end * value * value + start;
		}
	}



}
