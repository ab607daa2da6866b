/*
 * Runs boolean union, subtraction and intersection on the meshes of two scene objects. Each public
 * method takes the same path: it wraps both GameObjects as CSG_Model, turns each into a polygon
 * list, builds a CSG_Node from each list, combines the two nodes, gathers every resulting polygon
 * into a new CSG_Model and returns that model as a Mesh. No state is kept between calls, so the
 * methods can be called in any order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Parabox.CSG
{
	/// <summary>
	/// Utility class providing access to CSG boolean operations and related functions.
	/// </summary>
	public class CSG
	{
		/// <summary>
		/// Value applied to area calculations to determine zero area.
		/// </summary>
		public const float EPSILON = 0.00001f;

		/// <summary>
		/// Perform boolean 'union' operation on two models and get resulting mesh.
		/// </summary>
		/// <returns>The union of lhs and rhs.</returns>
		public static Mesh Union(GameObject lhs, GameObject rhs)
		{
			CSG_Model lhsModel = new CSG_Model(lhs);
			CSG_Model rhsModel = new CSG_Model(rhs);

			CSG_Node lhsNode = new CSG_Node(lhsModel.ToPolygons());
			CSG_Node rhsNode = new CSG_Node(rhsModel.ToPolygons());

			List<CSG_Polygon> csgPolygons = CSG_Node.Union(lhsNode, rhsNode).AllPolygons();

			CSG_Model csgModel = new CSG_Model(csgPolygons);

			return csgModel.ToMesh();
		}

		/// <summary>
		/// Perform boolean 'subtract' operation on two models and get resulting mesh.
		/// </summary>
		/// <returns>The subtraction of lhs with rhs.</returns>
		public static Mesh Subtract(GameObject lhs, GameObject rhs)
		{
			CSG_Model lhsModel = new CSG_Model(lhs);
			CSG_Model rhsModel = new CSG_Model(rhs);

			CSG_Node lhsNode = new CSG_Node(lhsModel.ToPolygons());
			CSG_Node rhsNode = new CSG_Node(rhsModel.ToPolygons());

			// Unlike Union, operand order matters here: the result is lhs with the volume of rhs
			// removed, so swapping the arguments gives a different shape.
			List<CSG_Polygon> csgPolygons = CSG_Node.Subtract(lhsNode, rhsNode).AllPolygons();
			
			CSG_Model csgModel = new CSG_Model(csgPolygons);

			return csgModel.ToMesh();
		}

		/// <summary>
		/// Perform boolean 'intersect' operation on two models and get resulting mesh.
		/// </summary>
		/// <returns>The intersection of lhs and rhs.</returns>
		public static Mesh Intersect(GameObject lhs, GameObject rhs)
		{
			CSG_Model lhsModel = new CSG_Model(lhs);
			CSG_Model rhsModel = new CSG_Model(rhs);

			CSG_Node lhsNode = new CSG_Node(lhsModel.ToPolygons());
			CSG_Node rhsNode = new CSG_Node(rhsModel.ToPolygons());

			// Only space inside both objects is kept, so two inputs that do not overlap leave the
			// polygon list with nothing from either.
			List<CSG_Polygon> csgPolygons = CSG_Node.Intersect(lhsNode, rhsNode).AllPolygons();
			
			CSG_Model csgModel = new CSG_Model(csgPolygons);

			return csgModel.ToMesh();
		}
	}
}
