// Stand-in for the Camera Path add-on's CameraPathPointList and CameraPathPoint (add-on not on this machine).
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CameraPathPoint
{
	// the point's offset from the path object's position
	public Vector3 worldPosition;
}

public class CameraPathPointList : MonoBehaviour
{
	// a path the scene's art lacks is blank: one point, at the path object's position
	public List<CameraPathPoint> points = new List<CameraPathPoint>() { new CameraPathPoint() };

	public CameraPathPoint this[int _index]
	{
		get { return points[_index]; }
	}

	public int numberOfPoints
	{
		get { return points.Count; }
	}
}
