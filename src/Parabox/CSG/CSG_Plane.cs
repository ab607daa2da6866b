/*
 * The plane of a polygon, normal·p = w, used to split polygons into the parts in front of it, behind
 * it and on it. A plane through three points whose triangle has zero area is not valid.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Parabox.CSG
{
	internal class CSG_Plane
	{
		const int COPLANAR = 0;
		const int FRONT = 1;
		const int BACK = 2;
		const int SPANNING = 3;

		public Vector3 normal;
		public float w;

		public CSG_Plane(Vector3 normal, float w)
		{
			this.normal = normal;
			this.w = w;
		}

		public CSG_Plane(Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 n = Vector3.Cross(b - a, c - a);
			normal = n.magnitude > CSG.EPSILON ? n.normalized : Vector3.zero;
			w = Vector3.Dot(normal, a);
		}

		public bool Valid()
		{
			return normal.magnitude > 0f;
		}

		public CSG_Plane Clone()
		{
			return new CSG_Plane(normal, w);
		}

		public void Flip()
		{
			normal = -normal;
			w = -w;
		}

		int Classify(Vector3 p)
		{
			double t = (double)normal.x * p.x + (double)normal.y * p.y + (double)normal.z * p.z - w;
			return t < -CSG.EPSILON ? BACK : t > CSG.EPSILON ? FRONT : COPLANAR;
		}

		/// <summary>
		/// Puts the polygon, or its two parts when this plane cuts it, into the list for its side.
		/// </summary>
		public void SplitPolygon(CSG_Polygon polygon, List<CSG_Polygon> coplanarFront, List<CSG_Polygon> coplanarBack, List<CSG_Polygon> front, List<CSG_Polygon> back)
		{
			int polygonType = 0;
			int[] types = new int[polygon.vertices.Count];

			for (int i = 0; i < polygon.vertices.Count; i++)
			{
				types[i] = Classify(polygon.vertices[i].position);
				polygonType |= types[i];
			}

			switch (polygonType)
			{
				case COPLANAR:
					(Vector3.Dot(normal, polygon.plane.normal) > 0 ? coplanarFront : coplanarBack).Add(polygon);
					break;
				case FRONT:
					front.Add(polygon);
					break;
				case BACK:
					back.Add(polygon);
					break;
				case SPANNING:
					List<CSG_Vertex> f = new List<CSG_Vertex>();
					List<CSG_Vertex> b = new List<CSG_Vertex>();

					for (int i = 0; i < polygon.vertices.Count; i++)
					{
						int j = (i + 1) % polygon.vertices.Count;
						int ti = types[i], tj = types[j];
						CSG_Vertex vi = polygon.vertices[i], vj = polygon.vertices[j];

						if (ti != BACK) f.Add(vi);
						if (ti != FRONT) b.Add(ti != BACK ? vi.Clone() : vi);

						if ((ti | tj) == SPANNING)
						{
							float t = (w - Vector3.Dot(normal, vi.position)) / Vector3.Dot(normal, vj.position - vi.position);
							CSG_Vertex v = vi.Interpolate(vj, t);
							f.Add(v);
							b.Add(v.Clone());
						}
					}

					if (f.Count >= 3) front.Add(new CSG_Polygon(f));
					if (b.Count >= 3) back.Add(new CSG_Polygon(b));
					break;
			}
		}
	}
}
