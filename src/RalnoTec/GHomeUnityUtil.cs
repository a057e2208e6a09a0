/*
 * Copies data between Java maps, reached through Unity's JNI wrappers, and NameValueCollection in
 * both directions. Reading walks the map's entrySet iterator and keeps string keys and values.
 * Empty or null keys are skipped, and a repeated key keeps its last value. Writing creates a
 * java.util.HashMap that the caller must dispose. A null input gives null in either direction.
 */
using System.Collections.Specialized;
using UnityEngine;

namespace RalnoTec
{
	public static class GHomeUnityUtil
	{
    
		public static NameValueCollection ConvertAndroidMapToCollection(AndroidJavaObject map) {
			if (map == null) {
				return null;
			}
			
			NameValueCollection columnData = new NameValueCollection();
			using(AndroidJavaObject entrySet = map.Call<AndroidJavaObject>("entrySet")) {
				if (entrySet == null) {
					// A null entrySet or iterator gives an empty collection rather than null.
					return columnData;
				}

				using(AndroidJavaObject iterator = entrySet.Call<AndroidJavaObject>("iterator")) {
					if (iterator == null) {
						return columnData;
					}
					
					string key;
					string value;
					while (iterator.Call<bool>("hasNext")) {
						using(AndroidJavaObject entry = iterator.Call<AndroidJavaObject>("next")) {
							key = entry.Call<string>("getKey");
							value = entry.Call<string>("getValue");
							if (!string.IsNullOrEmpty(key)) {
								// Set replaces any earlier value for the key instead of adding
								// another one.
								columnData.Set(key, value);
							}
						}
					}
				}
			}
			
			return columnData;
		}
		
		public static AndroidJavaObject ConvertCollectionToAndroidMap(NameValueCollection data) {
			if (data == null) {
				return null;
			}
			
			AndroidJavaObject newMap = new AndroidJavaObject("java.util.HashMap");
			if (newMap != null) {
				foreach (string key in data.Keys) {
					// The indexer joins multiple values for one key with commas, so each key
					// becomes one map entry.
					newMap.Call<string>("put", key, data[key]);
				}
			}
			return newMap;
		}
	}

}
