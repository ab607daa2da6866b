/*
 * Converts between Unity meshes and the polygon lists used for boolean operations. Building from a
 * GameObject copies its mesh into world-space vertices plus triangle indices. ToPolygons turns
 * each index triple into one triangle polygon, and the list constructor fan-triangulates polygons
 * back into unshared vertices. ToMesh writes the vertex data into a new Mesh.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Parabox.CSG
{
	/// <summary>
	/// Proxy container for mesh data.
	/// </summary>
	internal class CSG_Model
	{
		public List<CSG_Vertex> vertices;
		public List<int> indices;	
		
		public CSG_Model()
		{
			vertices = new List<CSG_Vertex>();
			indices = new List<int>();
		}
		
		/// <summary>
		/// Requires a MeshFilter. Positions and normals go through the object's Transform, so the
		/// model is in world space. When the colour array is missing or its length differs from the
		/// vertex count, every vertex is white; a missing normal or uv array (Unity gives an empty
		/// one) gives zero normals or uvs in the same way.
		/// </summary>
		public CSG_Model(GameObject go)
		{
			vertices = new List<CSG_Vertex>();
			
			Mesh m = go.GetComponent<MeshFilter>().sharedMesh;			
			Transform t = go.GetComponent<Transform>();
			
			int vc = m.vertexCount;
			Vector3[] v = m.vertices;
			Vector3[] n = m.normals;
			Vector2[] u = m.uv;
			Color[] c = m.colors;
			
			for(int i = 0; i < v.Length; i++)
			{
				vertices.Add(new CSG_Vertex((t.TransformPoint(v[i])), 
											 (n == null || n.Length != vc) ? Vector3.zero : t.TransformDirection(n[i]), 
											 (u == null || u.Length != vc) ? Vector2.zero : u[i], 
											 (c == null || c.Length != vc) ? Color.white : c[i]));
			}			
			
			indices = new List<int>(m.triangles);
		}
		
		/// <summary>
		/// Fan triangulation turns a polygon with k vertices into k−2 triangles (0, j−1, j). A
		/// pentagon yields 3 triangles and 9 vertices. No vertex is shared, and polygons with fewer
		/// than three vertices add nothing.
		/// </summary>
		public CSG_Model(List<CSG_Polygon> list)
		{
			vertices = new List<CSG_Vertex>();
			indices = new List<int>();

			int n = 0;
			
			for(int i = 0; i < list.Count; i++)
			{
				CSG_Polygon p = list[i];

				for(int j = 2; j < p.vertices.Count; j++)
				{
					vertices.Add( p.vertices[0] );
					indices.Add( n++ );

					vertices.Add( p.vertices[j-1] );
					indices.Add( n++ );

					vertices.Add( p.vertices[j] );
					indices.Add( n++ );
				}
			}
		}
		
		public List<CSG_Polygon> ToPolygons()
		{
			List<CSG_Polygon> list = new List<CSG_Polygon>();

			// Reads indices in groups of three, so the index count must be a multiple of 3.
			for(int i = 0; i < indices.Count; i+=3)
			{
				List<CSG_Vertex> l = new List<CSG_Vertex>() {	vertices[indices[i+0]], vertices[indices[i+1]], vertices[indices[i+2]]	};
				list.Add( new CSG_Polygon(l) );
			}
			
			return list;
		}
		
		public Mesh ToMesh()
		{
			Mesh m = new Mesh();
			int vertexCount = vertices.Count;
			
			Vector3[] v = new Vector3[vertexCount];
			Vector3[] n = new Vector3[vertexCount];
			Vector2[] u = new Vector2[vertexCount];
			Color[] c = new Color[vertexCount];
			
			for(int i = 0; i < vertexCount; i++)
			{
				v[i] = vertices[i].position;
				n[i] = vertices[i].normal;
				u[i] = vertices[i].uv;
				c[i] = vertices[i].color;
			}
			
			m.vertices = v;
			m.normals = n;
			m.colors = c;
			m.uv = u;
			m.triangles = indices.ToArray();
			
			return m;			
		}		
	}	
}
