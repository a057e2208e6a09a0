/*
 * Drives a break gauge slider that eases toward a target fraction, and switches on a break effect
 * while the current value is zero or less. UpdateGuage sets the target toScale, Update moves the
 * slider toward it, and UpdateInstantly jumps straight there. When the gauge refills after a
 * break, the BreakOut coroutine fires the effect's animator trigger, waits two seconds and hides
 * the effect. isBreakOut marks that this sequence is running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class BreakGuageUIView : MonoBehaviour
	{
		[SerializeField]
		private Slider	guage;
		[SerializeField]
		private Image	blink;
		[SerializeField]
		private GameObject	breakEffect;

		private bool isBreakOut;
		private float delay = 0.0f;
		private float toScale = 1f;

		private void Awake()
		{
			this.breakEffect.SetActive( false );
			this.blink.gameObject.SetActive( false );
		}

		private void Update()
		{
			if( this.delay > 0f )
			{
				this.delay = Mathf.Max( this.delay - Time.smoothDeltaTime, 0f );
				return;
			}

			if( this.guage.value > this.toScale )
			{
				// Dividing by 5 makes a full swing from 0 to 1 take about five seconds. Max and
				// Min clamp the step so the value stops exactly on toScale.
				this.guage.value = Mathf.Max( this.guage.value - Time.smoothDeltaTime / 5f, this.toScale );
			}
			else if( this.guage.value < this.toScale )
			{
				this.guage.value = Mathf.Min( this.guage.value + Time.smoothDeltaTime / 5f, this.toScale );
			}
		}

		private IEnumerator Blink( float _interval )
		{
			while( true )
			{
				var a = 1f;
				if( this.blink.color.a > 0f ) {	a = 0f; }

				this.blink.color = new Color
				(
					this.blink.color.r,
					this.blink.color.g,
					this.blink.color.b,
					a
				);

				yield return new WaitForSeconds( _interval );
			}
		}

		private IEnumerator BreakOut()
		{
			// The trigger and the two-second wait happen only while the effect is shown; otherwise
			// the coroutine just clears the state.
			if( this.breakEffect.activeSelf == true )
			{
				// ブレイクアウトエフェクトの再生
				this.breakEffect.GetComponent<Animator>().speed = 1.0f;
				this.breakEffect.GetComponent<Animator>().SetTrigger( "OnBreakOut" );
				yield return new WaitForSeconds( 2.0f );
			}

			this.breakEffect.SetActive( false );
			this.isBreakOut = false;
		}

		public void UpdateGuage( int _max, int _current )
		{
			if( _current <= 0 )
			{
				// ブレイクアウト
				this.toScale = 0f;
				this.delay = 0f;
				this.guage.value = 0f;
				this.blink.gameObject.SetActive( true );

				// If a break-out is still playing, it is cancelled and the effect is switched back
				// on below. Otherwise the animator speeds up as current drops, so current 0 gives
				// speed 1.5.
				if( this.breakEffect.activeSelf == true )
				{
					if( this.isBreakOut == true )
					{
						// ブレイクアウトに必要なゲージが0の状態の続行
						this.StopCoroutine( "BreakOut" );
						this.breakEffect.SetActive( false );
						this.isBreakOut = false;
					}
					else
					{
						// ブレイクゲージゼロ状態の継続（時間経過で赤く光る状態の継続）
						this.breakEffect.GetComponent<Animator>().speed = 1.0f + ( 5 - _current ) / 10.0f;
					}
				}

				// Runs after the cancel above, so a cancelled break-out effect is switched
				// straight back on.
				if( this.breakEffect.activeSelf == false )
				{
					this.breakEffect.SetActive( true );
				}

				return;
			}
			else
			{
				// 通常
				this.toScale = (float)_current / (float)_max;
				this.delay = 0f;
				this.blink.gameObject.SetActive( false );

				// The first positive update after a break plays the break-out animation once, and
				// isBreakOut stays true until it finishes.
				if( this.breakEffect.activeSelf == true && this.isBreakOut == false )
				{
					this.isBreakOut = true;
					// Started by name so the StopCoroutine(string) call in the zero branch can
					// cancel it.
					this.StartCoroutine( "BreakOut" );
				}
			}
		}

		public void UpdateInstantly( int _max, int _current )
		{
			var a = (float)_current / (float)_max;
			this.toScale = a;
			this.delay = 0f;

			// Setting the slider as well as toScale leaves Update nothing to ease.
			this.guage.value = a;
		}
	}
}
