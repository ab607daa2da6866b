/*
 * One corner of a polygon: position, normal, uv and colour, all in world space.
 */
using UnityEngine;

namespace Parabox.CSG
{
	internal class CSG_Vertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector2 uv;
		public Color color;

		public CSG_Vertex(Vector3 position, Vector3 normal, Vector2 uv, Color color)
		{
			this.position = position;
			this.normal = normal;
			this.uv = uv;
			this.color = color;
		}

		public CSG_Vertex Clone()
		{
			return new CSG_Vertex(position, normal, uv, color);
		}

		public void Flip()
		{
			normal = -normal;
		}

		/// <summary>
		/// The vertex a fraction t of the way from this one to other.
		/// </summary>
		public CSG_Vertex Interpolate(CSG_Vertex other, float t)
		{
			return new CSG_Vertex(Vector3.Lerp(position, other.position, t),
								  Vector3.Lerp(normal, other.normal, t),
								  uv + (other.uv - uv) * t,
								  new Color(color.r + (other.color.r - color.r) * t, color.g + (other.color.g - color.g) * t,
											color.b + (other.color.b - color.b) * t, color.a + (other.color.a - color.a) * t));
		}
	}
}
