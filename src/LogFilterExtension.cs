/*
 * Picks a console text color for each log filter: white for LOG, yellow for WARNING, red for
 * ERROR. Any other value, ALL included, falls back to white.
 */
using UnityEngine;
using UnityEngine.UI;
using DebugConsole;

namespace Saga {
	internal static class LogFilterExtension
	{
		internal static Color GetContentColor (this LogFilter _self)
		{
			switch (_self) {
			case LogFilter.LOG:
				return Color.white;

			case LogFilter.WARNING:
				return Color.yellow;

			case LogFilter.ERROR:
				return Color.red;
			}

			return Color.white;
		}
	}
}
