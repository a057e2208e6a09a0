/*
 * Turns press-and-hold on the plus and minus buttons into repeated changes of the raid count on
 * detailUIView. Touch-down starts a coroutine that repeats the change. Touch-up adds one change
 * only when the hold never fired, and touch-up or exit resets the timing and stops coroutines.
 */
using System.Collections;
using UnityEngine;

namespace Saga
{
	public class QuestDetailEvent : MonoBehaviour
	{
		[SerializeField]
		private QuestDetailUIView detailUIView;

		private Coroutine pressCoroutine;

		private float valueChangeWait;
		
		private int valueChangeCount;

		private bool isValueChanged;

		private const float DEFAULT_VALUE_CHANGE_TIME = 0.4f;
		private const float MINIMUM_VALUE_CHANGE_TIME = 0.05f;
		private const float VALUE_CHANGE_TIME_STEP = 0.1f;
		private const int VALUE_CHANGE_UP_COUNT = 3;
		
		private void Awake()
		{
			Initialize();
		}
		
		private void Initialize()
		{
			isValueChanged = false;
			Stop();
		}
		
		public void Stop()
		{
			valueChangeWait = DEFAULT_VALUE_CHANGE_TIME;
			valueChangeCount = 0;
			if (pressCoroutine != null)
			{
				StopAllCoroutines();
			}
		}
		
		public void OnTouchDownPlus()
		{
			pressCoroutine = StartCoroutine(ValueChangeRoutine(()=>{
				detailUIView.PlusRaidNum();
			}));
		}
		
		public void OnTouchUpPlus()
		{
			if (!isValueChanged)
			{
				detailUIView.PlusRaidNum();
			}
			Initialize();
		}

		public void OnTouchExitPlus()
		{
			Initialize();
		}

		public void OnTouchDownMinus()
		{
			pressCoroutine = StartCoroutine(ValueChangeRoutine(()=>{
				detailUIView.MinusRaidNum();
			}));
		}

		public void OnTouchUpMinus()
		{
			if (!isValueChanged)
			{
				detailUIView.MinusRaidNum();
			}
			Initialize();
		}

		public void OnTouchExitMinus()
		{
			Initialize();
		}
		
		/// <summary>
		/// After every third change the wait drops by 0.1 s: three at 0.4, then 0.3, 0.2 and 0.1,
		/// then 0.05 onward, because the step below 0.1 is clamped.
		/// </summary>
		private IEnumerator ValueChangeRoutine(System.Action _action)
		{
			while (true)
			{
				yield return new WaitForSeconds(valueChangeWait);

				isValueChanged = true;

				if (_action != null)
				{
					_action();
				}
				
				valueChangeCount ++;
				
				if (valueChangeCount < VALUE_CHANGE_UP_COUNT)
				{
					continue;
				}
				
				valueChangeCount = 0;

				valueChangeWait -= VALUE_CHANGE_TIME_STEP;
				
				if (valueChangeWait < MINIMUM_VALUE_CHANGE_TIME)
				{
					valueChangeWait = MINIMUM_VALUE_CHANGE_TIME;
				}
			}
		}
	}
}
