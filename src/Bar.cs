/*
 * Drives a stack of up to three slider gauges that together show one value, with a flash and a
 * shake when the value drops. Awake wraps the child sliders in GaugeBar objects. SetGaugeParams
 * splits a total into per-gauge limits and picks the active gauge. SetIndex chooses the active
 * gauge from a cumulative amount. SetValue, GainFrom and ReduceFrom turn raw amounts into a
 * percent of the active gauge's limit. Update runs only the active gauge each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class Bar : MonoBehaviour, IDisposable
	{
		const int MAX_VALUE_SLIDER = 3;

		int gaugeIndex = 0;
		GaugeBar[] gauges = new GaugeBar[MAX_VALUE_SLIDER];
		Image flashEffect = null;
		Coroutine effectCorutine = null;

		void Awake()
		{
			for ( int i = 0; i < MAX_VALUE_SLIDER; ++i ) {
				gauges[i] = new GaugeBar();

				if ( i == 0 ) {
					gauges[i].valueSlider = transform.Find( "Slider" ).gameObject.GetComponent<Slider>();
				}
				else {
					// For i of 1 and 2 the sliders are nested under the first one, at
					// "Slider/Gauge_01" and "Slider/Gauge_02".
					gauges[i].valueSlider = transform.Find( string.Format( "Slider/Gauge_0{0}", i ) ).gameObject.GetComponent<Slider>();
				}

				gauges[i].Initialize( gameObject );
			}

			flashEffect = transform.Find( "Effect" ).gameObject.GetComponent<Image>();
			iTween.Init( gameObject );
		}

		void Update()
		{
			if ( gauges != null ) {
				// Only the gauge at gaugeIndex is advanced; the others keep their last state.
				gauges[gaugeIndex].Run();
			}
		}

		public void Dispose()
		{
			iTween.Stop( gameObject );
		}

		/// <summary>
		/// Fades the flash image's alpha from 0.5 down to 0 over _interval seconds, advancing by
		/// the frame time once per frame.
		/// </summary>
		IEnumerator ReduceEffect( float _interval )
		{
			float time = 0f;
			while ( time <= _interval ) {
				flashEffect.color = new Color( 1f, 1f, 1f, Mathf.Lerp( 0.5f, 0f, time / _interval ) );
				time += Time.deltaTime;
				yield return 0;
			}
		}

		public void ReduceFrom( int _value )
		{
			// Converts to a percent of the active gauge's limit: 30 with a limit of 120 gives 25.
			float fromValue = (float)_value / gauges[gaugeIndex].limitValue * 100;
			gauges[gaugeIndex].ReduceFrom( fromValue );

			// Any running shake and fade are stopped first, so a new hit restarts the flash from
			// alpha 0.5.
			iTween.Stop( gameObject );
			if ( effectCorutine != null ) {
				StopCoroutine( effectCorutine );
				effectCorutine = null;
			}
			flashEffect.color = new Color( 1f, 1f, 1f, 0.5f );
			effectCorutine = StartCoroutine( ReduceEffect( 0.3f ) );
			iTween.ShakePosition( gameObject, iTween.Hash( "x", 0.3, "y", 0.3, "time", 0.2f, "easeType", "linear" ) );
		}

		public void GainFrom( int _value )
		{
			float fromValue = (float)_value / gauges[gaugeIndex].limitValue * 100;
			gauges[gaugeIndex].GainFrom( fromValue );
		}

		public void SetValue( int _value )
		{
			// Subtracts the limits of every gauge below the active one, leaving the part that
			// falls in the active gauge: with limits 100 and 50, active index 1 and value 120,
			// this gives 20, which becomes 40 percent.
			int value = _value;
			if ( gaugeIndex > 0 ) {
				for ( var i = gaugeIndex - 1 ; i >= 0 ; i-- ) {
					value -= gauges[i].limitValue;
				}
			}

			float setValue = 0;
			// A remainder of zero or less leaves the gauge at 0 percent.
			if(value > 0) {
				setValue = (float)(value) / gauges[gaugeIndex].limitValue * 100;
			}

			gauges[gaugeIndex].SetValue( setValue );
		}

		/// <summary>
		/// _first and _second are cumulative thresholds below _max. With 300, 200 and 80 the limits
		/// become 80, 120 and 100, each gauge is filled, and index 2 is active. A _second of zero
		/// or less gives two gauges, and if _first is also zero or less, one gauge.
		/// </summary>
		public void SetGaugeParams( int _max, int _first, int _second )
		{
			if ( _second <= 0 ) {
				if ( _first <= 0 ) {/* 1本 */
					gauges[0].limitValue = _max;
					gauges[0].SetValue( 100 );
					gauges[1].limitValue = 0;
					gauges[1].SetValue( 0 );
					gauges[2].limitValue = 0;
					gauges[2].SetValue( 0 );
					gaugeIndex = 0;
				}
				else {/* 2本 */
					int third = _max - _first;
					gauges[0].limitValue = _first;
					gauges[0].SetValue( (float)_first / gauges[0].limitValue * 100 );
					gauges[1].limitValue = third;
					gauges[1].SetValue( (float)third / gauges[1].limitValue * 100 );
					gauges[2].limitValue = 0;
					gauges[2].SetValue( 0 );
					gaugeIndex = 1;
				}
			}
			else {/* 3本 */
				int third = _max - _first;
				int second = _first - _second;
				gauges[0].limitValue = _second;
				gauges[0].SetValue( (float)_second / gauges[0].limitValue * 100 );
				gauges[1].limitValue = second;
				gauges[1].SetValue( (float)second / gauges[1].limitValue * 100 );
				gauges[2].limitValue = third;
				gauges[2].SetValue( (float)third / gauges[2].limitValue * 100 );
				gaugeIndex = 2;
			}
		}

		/// <summary>
		/// 経験値の総量から、表示するゲージを設定する
		/// </summary>
		public void SetIndex( int _value )
		{
			// Empties the active gauge and every gauge above it before choosing a new active
			// gauge.
			for ( int i = gaugeIndex; i < MAX_VALUE_SLIDER; ++i ) {
				gauges[i].SetValue( 0 );
			}

			gaugeIndex = 0;
			int max = 0;
			// Picks the first gauge whose running total of limits reaches _value. With limits 80,
			// 120 and 100, a value of 150 stops at index 1. If no total is reached, the last
			// index, 2, stays selected.
			for ( int i = 0; i < MAX_VALUE_SLIDER; ++i ) {
				max += gauges[i].limitValue;
				gaugeIndex = i;
				if ( _value <= max ) {
					break;
				}
			}
		}
	}
}
