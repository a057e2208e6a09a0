using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	/// <summary>
	/// Vertical colour gradient for a graphic (used on styled text): the top keeps the graphic's
	/// own colour and the colour shades into the bottom colour towards the lowest vertex.
	/// </summary>
	public class Gradient : BaseMeshEffect
	{
		[SerializeField]
		private Color bottomColor = Color.white;

		public void SetBottomColor(Color _color)
		{
			bottomColor = _color;
			if (graphic != null)
			{
				graphic.SetVerticesDirty();
			}
		}

		public override void ModifyMesh(VertexHelper _vertexHelper)
		{
			if (!IsActive() || _vertexHelper.currentVertCount == 0)
			{
				return;
			}

			UIVertex vertex = new UIVertex();
			float top = float.MinValue;
			float bottom = float.MaxValue;
			for (int i = 0; i < _vertexHelper.currentVertCount; i++)
			{
				_vertexHelper.PopulateUIVertex(ref vertex, i);
				top = Mathf.Max(top, vertex.position.y);
				bottom = Mathf.Min(bottom, vertex.position.y);
			}

			float height = top - bottom;
			for (int i = 0; i < _vertexHelper.currentVertCount; i++)
			{
				_vertexHelper.PopulateUIVertex(ref vertex, i);
				// 0 at the lowest vertex, 1 at the highest; a flat mesh keeps its own colour.
				float rate = (height > 0f) ? (vertex.position.y - bottom) / height : 1f;
				Color own = vertex.color;
				Color lower = new Color(bottomColor.r, bottomColor.g, bottomColor.b, bottomColor.a * own.a);
				vertex.color = Color.Lerp(lower, own, rate);
				_vertexHelper.SetUIVertex(vertex, i);
			}
		}
	}
}
