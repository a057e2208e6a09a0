/*
 * Reads and writes the system clipboard text through Unity's GUIUtility.systemCopyBuffer, which it
 * reaches by reflection as a static non-public property. The PropertyInfo is looked up once and
 * cached, and both the getter and setter go through that lookup.
 */
using System;
using System.Reflection;

using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	public class ClipboardHelper
	{
		/// <summary>
		/// Cache for the reflected property; null until the first clipboard access.
		/// </summary>
		private static PropertyInfo systemCopyBufferProperty = null;

		private static PropertyInfo GetSystemCopyBufferProperty()
		{
			if (systemCopyBufferProperty == null)
			{
				Type T = typeof(GUIUtility);

				systemCopyBufferProperty = T.GetProperty(
						"systemCopyBuffer", 
						BindingFlags.Static | BindingFlags.NonPublic);

				// Fails loudly at first use if no static non-public property of that name exists
				// on GUIUtility.
				if (systemCopyBufferProperty == null)
					throw new System.Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");

			}

			return systemCopyBufferProperty;
		}

		public static string ClipBoard
		{
			get
			{
				PropertyInfo spi = GetSystemCopyBufferProperty();
				// Static property, so the target object is null and there are no index arguments.
				return (string)spi.GetValue(null, null);
			}

			set
			{
				PropertyInfo spi = GetSystemCopyBufferProperty();
				spi.SetValue(null, value, null);
			}
		}
	}
}
