/*
 * A convex planar polygon: its vertices in order (Unity's clockwise front faces) and their plane.
 */
using System.Collections.Generic;

namespace Parabox.CSG
{
	internal class CSG_Polygon
	{
		public List<CSG_Vertex> vertices;
		public CSG_Plane plane;

		public CSG_Polygon(List<CSG_Vertex> list)
		{
			vertices = list;
			plane = new CSG_Plane(list[0].position, list[1].position, list[2].position);
		}

		public CSG_Polygon Clone()
		{
			List<CSG_Vertex> list = new List<CSG_Vertex>();
			foreach (CSG_Vertex v in vertices) list.Add(v.Clone());
			return new CSG_Polygon(list);
		}

		public void Flip()
		{
			vertices.Reverse();
			foreach (CSG_Vertex v in vertices) v.Flip();
			plane.Flip();
		}
	}
}
