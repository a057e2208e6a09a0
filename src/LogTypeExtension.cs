/*
 * Turns a Unity LogType into a console LogFilter. Assert, Error and Exception all map to ERROR, so
 * the console shows those three kinds as one.
 */
using System;
using DebugConsole;

namespace Saga {
	internal static class LogTypeExtension
	{
		internal static LogFilter GetFilter (this UnityEngine.LogType _self)
		{
			switch (_self) {
			case UnityEngine.LogType.Assert:
				return LogFilter.ERROR;

			case UnityEngine.LogType.Error:
				return LogFilter.ERROR;

			case UnityEngine.LogType.Exception:
				return LogFilter.ERROR;

			case UnityEngine.LogType.Log:
				return LogFilter.LOG;

			case UnityEngine.LogType.Warning:
				return LogFilter.WARNING;
			}

			// Reached only by a value outside the five listed LogType cases; ALL stands in for it.
			return LogFilter.ALL;
		}
	}
}
