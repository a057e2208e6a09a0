/*
 * Makes a floating label that rises by rizePixel world units over ttl seconds and then destroys
 * itself. PlayRize creates the label from a prefab, sets it up and places it under a parent at a
 * start position; Update then moves it each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Saga
{
	public class ParameterUpText : MonoBehaviour
	{	
		float ttl;
		float currentTtl;
		float rizePixel;

		void Update()
		{
			if(currentTtl <= 0) {
				Destroy(gameObject);
				return;
			}

			Vector3 currentPos = transform.position;
			// Each frame moves the label by the frame's share of its lifetime; with ttl 0.5,
			// rizePixel 0.8 and a 0.1 s frame it moves 0.16, so it travels about 0.8 in total.
			currentPos.y += rizePixel * (Time.deltaTime / ttl);
			transform.position = currentPos;

			currentTtl -= Time.deltaTime;
		}

		public static void PlayRize(float _ttl, float _rizePixel, string _text, Transform _parent, Vector3 _startLocalPos) {
			// The prefab does not carry this component, so it is added after instantiation.
			GameObject parameterUpText = Instantiate<GameObject>(Resources.Load<GameObject>("Gacha/ParameterUpText"));
			var script = parameterUpText.AddComponent<ParameterUpText>();
			script.SetUp(_ttl, _rizePixel, _text);
			script.transform.SetParent(_parent, false);
			RectTransform rectTransform = script.transform as RectTransform;
			rectTransform.anchoredPosition = _startLocalPos;
		}

		public void SetUp(float _ttl, float _rizePixel, string _text) {

			currentTtl = ttl = _ttl;
			rizePixel = _rizePixel;
			// The prefab must have a child named "Text" with a Text component.
			Text text = transform.Find("Text").GetComponent<Text>();
			text.text = _text;
		}
	}
}
