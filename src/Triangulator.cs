using System;
using System.Collections.Generic;
using UnityEngine;

namespace Saga
{
	/// <summary>
	/// Ear-clipping triangulator for a simple polygon outline; the result is a flat list of point
	/// indices, three per triangle.
	/// </summary>
	public class Triangulator
	{
		private List<Vector2> points = new List<Vector2>();

		public Triangulator(Vector2[] _points)
		{
			points = new List<Vector2>(_points);
		}

		public List<int> Triangulate()
		{
			List<int>			_indices = new List<int>();

			int					_n		= points.Count;
			if (_n < 3)
			{
				return _indices;
			}

			int[]				_v		= new int[_n];
			// Area() is the signed shoelace area, positive for counter-clockwise input, so the
			// index order is reversed for clockwise outlines and Snip always sees one winding.
			if (Area() > 0)
			{
				for (int i = 0 ; i < _n ; i++)
				{
					_v[i] = i;
				}
			}
			else
			{
				for (int i = 0 ; i < _n ; i++)
				{
					_v[i] = (_n - 1) - i;
				}
			}

			int					nv		= _n;
			// Guard budget: if 2*nv consecutive candidates fail to snip, the outline cannot be
			// clipped further and the partial index list is returned.
			int					count	= 2 * nv;

			/*  remove nv-2 Vertices, creating 1 triangle every time */
			int					triangle_count	= 0;
			// Starts at the last vertex so the first candidate ear is (0, 1, 2) after the wrap
			// below.
			int					v				= nv - 1;
			while (nv > 2)
			{
				/* if we loop, it is probably a non-simple polygon */
				if (0 >= (count--))
				{
					return _indices;
				}
						
				/* three consecutive vertices in current polygon, <u,v,w> */
				int u = v;
				if (nv <= u)
				{
					u = 0;
				}
						
				v = u + 1;
				if (nv <= v)
				{
					v = 0;
				}
				int w = v + 1;
				
				if (nv <= w)
				{
					w = 0;
				}
						
				if (Snip(u, v, w, nv, _v))
				{
					int a = _v[u];
					int b = _v[v];
					int c = _v[w];
							
					_indices.Add(a);
					_indices.Add(b);
					_indices.Add(c);

					triangle_count++;
							
					int s = v;
					int t = v + 1;
					// Closes the gap left by removing the middle vertex; only the first nv entries
					// of _v stay meaningful.
					while (t < nv)
					{
						_v[s] = _v[t];
						s++;
						t++;
					}
						
					nv--;
						
					/* resest error detection counter */
					count = 2 * nv;
				}
			}
			
			// Reversal flips the winding of every emitted triangle as well as their order, so the
			// output winding is opposite to the clipping order.
			_indices.Reverse();
					
			return _indices;
		}

		private float Area()
		{
			int			_n	= points.Count;
			
			float		_a	= 0.0f;
			int			_p	= _n - 1;
			int			_q	= 0;
			while (_q < _n)
			{
				Vector2 _pval = points[_p];
				Vector2 _qval = points[_q];
				_a += _pval.x * _qval.y - _qval.x * _pval.y;
				_p = _q++;
			}
			
			return _a * 0.5f;
		}

		private bool Snip(int _u, int _v, int _w, int _count, int[] _indices)
		{			
			// ひとつの三角形を考える
			Vector2 _pa = points[_indices[_u]];
			Vector2 _pb = points[_indices[_v]];
			Vector2 _pc = points[_indices[_w]];

			{
				/* Determine if three vertices are in clockwise order */
				float	_representative	= (_pb.x - _pa.x) * ((_pc.y) - _pa.y) - ((_pb.y) - _pa.y) * (_pc.x - _pa.x);
							
				/* if negative, then these vertices are in a "concave" part of the polygon */
				if (Mathf.Epsilon > _representative)
				{
					return false;
				}
			}

			{
				/* if any vertex in (u, v, w) inside of this triangle, then this triangle is not "ear" */
				for (int p = 0 ; p < _count ; p++)
				{
					if ((p == _u) || (p == _v) || (p == _w))
					{
						continue;
					}
							
					Vector2 _pp = points[_indices[p]];
					if (InsideTriangle(_pa, _pb, _pc, _pp))
					{
						return false;
					}
				}
			}
			
			return true;
		}

		/* A方法:      *
         *             *
         * 1)外積法    *
         * 2)同一辺法  *
         * 3)重心法    */
		private bool InsideTriangle(Vector2 _a, Vector2 _b, Vector2 _c, Vector2 _p)
		{
			// b -> c
			float	_abx	= _c.x - _b.x;
			float	_aby	= _c.y - _b.y;
			// c -> a
			float	_bcx	= _a.x - _c.x;
			float	_bcy	= _a.y - _c.y;
			// a -> b
			float	_cax	= _b.x - _a.x;
			float	_cay	= _b.y - _a.y;

			// a -> p
			float	_apx	= _p.x - _a.x;
			float	_apy	= _p.y - _a.y;
			// b -> p
			float	_bpx	= _p.x - _b.x;
			float	_bpy	= _p.y - _b.y;
			// c -> p
			float	_cpx	= _p.x - _c.x;
			float	_cpy	= _p.y - _c.y;

			float	_da		= _abx * _bpy - _aby * _bpx; 
			float	_db, _dc;
			_db				= _cax * _apy - _cay * _apx;
			_dc				= _bcx * _cpy - _bcy * _cpx;
		
			// Points on an edge count as inside, so a vertex touching the candidate ear also
			// blocks it.
			if (_da >= 0.0 && _db >= 0.0 && _dc >= 0.0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
