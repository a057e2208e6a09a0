using System;
using System.Linq;
using UnityEngine;

namespace Saga
{
    public static class NetworkDebugHelper
    {
        // For debugging
        // Gets a character string of constant name and numerical value from the specified bean and the value
        public static string GetConstNameWithNoById(Type constType, int id)
        {
            // Outside the editor only the number is returned, so the reflection lookup never runs
            // on devices.
            if (Application.platform != RuntimePlatform.OSXEditor
                && Application.platform != RuntimePlatform.WindowsEditor)
            {
                // Debug build mode at the time of execution only (editorOnly dependent)
                return id.ToString();
            }

            // Get constant definition from const type
            System.Reflection.FieldInfo[] fields = constType.GetFields();
            foreach (var field in fields)
            {
                if (field.FieldType != typeof(int))
                {
                    continue;
                }
                // GetValue ignores its argument for static fields, so only static int constants
                // are matched; the first field with a matching value wins.
                int value = (int)field.GetValue(field.Name);
                if (value == id)
                {
                    return string.Format("{0}({1})", field.Name, id);
                }
            }
            // Format is "Name(id)" on a match and "Undefined(id)" otherwise.
            return string.Format("Undefined({0})", id);
        }

        // For debugging
        // Get name only from constant type and corresponding value
        public static string GetConstNameById(Type constType, int id)
        {
            if (Application.platform != RuntimePlatform.OSXEditor
                && Application.platform != RuntimePlatform.WindowsEditor)
            {
                // Debug build mode at the time of execution only (editorOnly dependent)
                return id.ToString();
            }

            // Get constant definition from const type
            System.Reflection.FieldInfo[] fields = constType.GetFields();
            foreach (var field in fields)
            {
                if (field.FieldType != typeof(int))
                {
                    continue;
                }
                int value = (int)field.GetValue(field.Name);
                if (value == id)
                {
                    return string.Format("{0}", field.Name);
                }
            }
            return "Undefined";
        }
    }

}
