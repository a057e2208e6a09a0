/*
 * A Unity asset holding a serializable list that pairs each resource id with a URL string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	[CreateAssetMenu(fileName = "ExternalLinkScriptableObject")]
	public class ExternalLinkScriptableObject : ScriptableObject
	{
		public List<ExternalLink> links = new List<ExternalLink>();
	}

	[Serializable]
	public class ExternalLink
	{
	    public int resourceId;
		public string url;
	}
}
