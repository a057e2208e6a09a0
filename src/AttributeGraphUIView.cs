/*
 * Draws a half-transparent red polygon as a UI graphic, with one vertex per elemental attribute of
 * a character. SetUp turns five attribute revisions into radii and marks the vertices dirty.
 * OnPopulateMesh then spaces the vertices around a circle, triangulates them and writes the mesh.
 * Nothing is drawn until SetUp has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saga
{
	[RequireComponent(typeof(CanvasRenderer))]
	[RequireComponent(typeof(RectTransform))]
	public class AttributeGraphUIView : Graphic
	{
		private bool isReady = false;
		private int polygonalNumber = 5;
		private List<float> rates = new List<float>();	// 割合

		public void SetUp(Character _character, int _polygonal = 5)
		{
			polygonalNumber = _polygonal;
			rates.Clear();

			// Maps a revision from -100..100 onto a 0..100 radius: -100 gives 0, 0 gives 50, and
			// 100 gives 100.
			float rateFire = (_character.revisionAttrFire + 100) / 200f * 100f;
			rates.Add(rateFire);

			float rateWater = (_character.revisionAttrWater + 100) / 200f * 100f;
			rates.Add(rateWater);
			
			float rateEarth = (_character.revisionAttrEarth + 100) / 200f * 100f;
			rates.Add(rateEarth);
			
			float rateLight = (_character.revisionAttrLight + 100) / 200f * 100f;
			rates.Add(rateLight);
			
			float rateDark = (_character.revisionAttrDark + 100) / 200f * 100f;
			rates.Add(rateDark);

			isReady = true;
			SetVerticesDirty();
		}

		protected override void OnPopulateMesh (VertexHelper vh)
		{
			if (!isReady){ return; }

			const float BALANCER = 360f;
			// With the default of 5, the spokes sit 72 degrees apart.
			float deg = BALANCER / polygonalNumber;

			// 指定した割合に基づいて、頂点座標を出す
			Vector2[] pos = new Vector2[5];
			for (int j = 0; j < 5; ++j)
			{
				// Sin for x and Cos for y put the first vertex (fire) straight up, and the later
				// vertices go clockwise.
				float x = Mathf.Sin(deg * j * Mathf.Deg2Rad) * rates[j];
				float y = Mathf.Cos(deg * j * Mathf.Deg2Rad) * rates[j];
				pos[j] = new Vector2(x, y);
			}

			// 与えられた頂点座標を基にポリゴンを生成する
			Triangulator _tri = new Triangulator(pos);
			List<int> indices = _tri.Triangulate();

			// UIパーツにメッシュ情報を追加
			List<UIVertex> verts = new List<UIVertex>();
			for (int i = 0; i < pos.Length; ++i)
			{
				UIVertex v = UIVertex.simpleVert;
				v.position = new Vector3(pos[i].x, pos[i].y, 0);
				v.color = new Color(1f, 0f, 0f, 0.5f);
				verts.Add(v);
			}
			// Clearing first drops any geometry already in the helper.
			vh.Clear();
			vh.AddUIVertexStream(verts, indices);
		}
	}
}
