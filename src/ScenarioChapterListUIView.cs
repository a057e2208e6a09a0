using UnityEngine;

namespace Saga
{
	public class ScenarioChapterListUIView : MonoBehaviour
	{
	}
}
