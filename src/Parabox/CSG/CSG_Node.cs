/*
 * A BSP tree of polygons. Each node keeps the polygons that lie on its plane, with the ones in front
 * and behind in its two subtrees. Union, Subtract and Intersect combine two solids by clipping each
 * tree's polygons against the other. Polygons of zero area have no plane and are left out, so an
 * empty or zero-size operand leaves the other solid as it is.
 */
using System.Collections.Generic;

namespace Parabox.CSG
{
	internal class CSG_Node
	{
		public List<CSG_Polygon> polygons = new List<CSG_Polygon>();
		public CSG_Node front;
		public CSG_Node back;
		public CSG_Plane plane;

		public CSG_Node()
		{
		}

		public CSG_Node(List<CSG_Polygon> list)
		{
			Build(list);
		}

		public CSG_Node Clone()
		{
			CSG_Node node = new CSG_Node();
			node.plane = plane == null ? null : plane.Clone();
			node.front = front == null ? null : front.Clone();
			node.back = back == null ? null : back.Clone();
			foreach (CSG_Polygon p in polygons) node.polygons.Add(p.Clone());
			return node;
		}

		public static CSG_Node Union(CSG_Node a1, CSG_Node b1)
		{
			CSG_Node a = a1.Clone();
			CSG_Node b = b1.Clone();
			a.ClipTo(b);
			b.ClipTo(a);
			b.Invert();
			b.ClipTo(a);
			b.Invert();
			a.Build(b.AllPolygons());
			return a;
		}

		/// <summary>
		/// a − b is the inside-out union of a turned inside out with b.
		/// </summary>
		public static CSG_Node Subtract(CSG_Node a1, CSG_Node b1)
		{
			CSG_Node a = a1.Clone();
			a.Invert();
			CSG_Node result = Union(a, b1);
			result.Invert();
			return result;
		}

		public static CSG_Node Intersect(CSG_Node a1, CSG_Node b1)
		{
			CSG_Node a = a1.Clone();
			CSG_Node b = b1.Clone();
			a.Invert();
			b.ClipTo(a);
			b.Invert();
			a.ClipTo(b);
			b.ClipTo(a);
			a.Build(b.AllPolygons());
			a.Invert();
			return a;
		}

		/// <summary>
		/// Turns the solid inside out.
		/// </summary>
		public void Invert()
		{
			foreach (CSG_Polygon p in polygons) p.Flip();
			if (plane != null) plane.Flip();
			if (front != null) front.Invert();
			if (back != null) back.Invert();
			CSG_Node tmp = front;
			front = back;
			back = tmp;
		}

		/// <summary>
		/// Removes the parts of the list that lie inside this tree's solid.
		/// </summary>
		public List<CSG_Polygon> ClipPolygons(List<CSG_Polygon> list)
		{
			if (plane == null) return new List<CSG_Polygon>(list);

			List<CSG_Polygon> listFront = new List<CSG_Polygon>();
			List<CSG_Polygon> listBack = new List<CSG_Polygon>();

			foreach (CSG_Polygon p in list)
				plane.SplitPolygon(p, listFront, listBack, listFront, listBack);

			if (front != null) listFront = front.ClipPolygons(listFront);
			listBack = back != null ? back.ClipPolygons(listBack) : new List<CSG_Polygon>();

			listFront.AddRange(listBack);
			return listFront;
		}

		/// <summary>
		/// Removes the parts of this tree's polygons that lie inside the other tree's solid.
		/// </summary>
		public void ClipTo(CSG_Node other)
		{
			polygons = other.ClipPolygons(polygons);
			if (front != null) front.ClipTo(other);
			if (back != null) back.ClipTo(other);
		}

		public List<CSG_Polygon> AllPolygons()
		{
			List<CSG_Polygon> list = new List<CSG_Polygon>(polygons);
			if (front != null) list.AddRange(front.AllPolygons());
			if (back != null) list.AddRange(back.AllPolygons());
			return list;
		}

		public void Build(List<CSG_Polygon> list)
		{
			list = list.FindAll(p => p.plane.Valid());
			if (list.Count < 1) return;

			if (plane == null) plane = list[0].plane.Clone();

			List<CSG_Polygon> listFront = new List<CSG_Polygon>();
			List<CSG_Polygon> listBack = new List<CSG_Polygon>();

			foreach (CSG_Polygon p in list)
				plane.SplitPolygon(p, polygons, polygons, listFront, listBack);

			if (listFront.Count > 0)
			{
				if (front == null) front = new CSG_Node();
				front.Build(listFront);
			}

			if (listBack.Count > 0)
			{
				if (back == null) back = new CSG_Node();
				back.Build(listBack);
			}
		}
	}
}
