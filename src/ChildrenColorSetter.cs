/*
 * Keeps every UI Image under this object tinted with one color, also in edit mode. LateUpdate
 * repaints the images on the first frame after they are collected, and after that only when the
 * color changes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Saga{
[ExecuteInEditMode]
public class ChildrenColorSetter : MonoBehaviour
{
	public Color color = Color.white;

	private bool isInitialized = false;
	private List<UnityEngine.UI.Image> images = null;
	private Color prevColor = Color.white;

	void Awake()
	{
		GetImages();
	}

	public void GetImages()
	{
		// Resetting the flag makes the next LateUpdate repaint every image even if the color has
		// not changed; call this after children are added.
		isInitialized = false;
		images = new List<UnityEngine.UI.Image>(GetComponentsInChildren<UnityEngine.UI.Image>());
	}

	void LateUpdate()
	{
		if(isInitialized && (color == prevColor || images.Count == 0))
		{
			return;
		}

		foreach(var image in images)
		{
			if(image == null) continue;
			image.color = color;
		}

		prevColor = color;

		if(!isInitialized)
		{
			isInitialized = true;
		}
	}
}
}
