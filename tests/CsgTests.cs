/*
 * Builds scaled cube primitives, combines them with the CSG operations and checks each resulting
 * mesh in two independent ways: how many triangles a test ray passes through, and the volume it
 * encloses. Test parallelization is off for the whole assembly. The constructor resets the engine
 * before every test, because xUnit makes a new instance of the class for each test.
 */
using System.Linq;
using Parabox.CSG;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Parabox.CSG's Union, Subtract and Intersect on two objects' meshes.

public class CsgTests
{
    static GameObject Box(Vector3 position, Vector3 scale)
    {
        var box = GameObject.CreatePrimitive(PrimitiveType.Cube);
        box.transform.position = position;
        box.transform.localScale = scale;
        return box;
    }

    // Counts the triangles of the mesh that a ray crosses, from either side.
    static int Crossings(Mesh mesh, Vector3 origin, Vector3 direction)
    {
        var v = mesh.vertices; var t = mesh.triangles; int count = 0;
        for (int i = 0; i < t.Length; i += 3)
        {
            // Ray-triangle test in Möller–Trumbore form: u and w are barycentric coordinates, and
            // the last factor is the distance along the ray, which must be positive so hits behind
            // the origin are not counted.
            Vector3 a = v[t[i]], e1 = v[t[i + 1]] - a, e2 = v[t[i + 2]] - a, p = Vector3.Cross(direction, e2);
            float det = Vector3.Dot(e1, p);
            // A near-zero determinant means the ray runs parallel to the triangle. The absolute
            // value lets both windings count.
            if (Mathf.Abs(det) < 1e-9f) continue;
            Vector3 s = origin - a; float u = Vector3.Dot(s, p) / det; Vector3 q = Vector3.Cross(s, e1);
            float w = Vector3.Dot(direction, q) / det;
            if (u >= 0 && w >= 0 && u + w <= 1 && Vector3.Dot(e2, q) / det > 0) count++;
        }
        return count;
    }

    static float Volume(Mesh mesh)
    {
        var v = mesh.vertices; var t = mesh.triangles; double sum = 0;
        // Sums triple products, each six times the signed volume of the tetrahedron from the
        // origin to one triangle. The absolute value drops the sign that the winding gives.
        for (int i = 0; i < t.Length; i += 3) sum += Vector3.Dot(v[t[i]], Vector3.Cross(v[t[i + 1]], v[t[i + 2]]));
        return (float)System.Math.Abs(sum / 6);
    }

    public CsgTests() => Engine.Reset();

    [Fact]
    public void SubtractCutsAHoleThroughTheBox()
    {
        var wall = Box(Vector3.zero, new Vector3(10, 10, 2));
        var hole = Box(Vector3.zero, new Vector3(2, 2, 5));
        var holeMesh = hole.GetComponent<MeshFilter>().sharedMesh;
        holeMesh.normals = new Vector3[0]; holeMesh.uv = new Vector2[0]; // a mesh without them
        var mesh = CSG.Subtract(wall, hole);
        // This ray lies inside the 2 x 2 hole, so it crosses no face. The next one lies outside
        // the hole but inside the wall, so it crosses the front and back faces.
        Assert.Equal(0, Crossings(mesh, new Vector3(0.1f, 0.2f, -10), Vector3.forward));
        Assert.Equal(2, Crossings(mesh, new Vector3(3.37f, 2.11f, -10), Vector3.forward));
        // The hole (5 long) is longer than the wall is thick (2), so it removes 2*2*2 = 8 from the
        // 10*10*2 = 200 wall.
        Assert.Equal(200 - 8, Volume(mesh), 2);
    }

    [Fact]
    public void UnionAndIntersectOfOverlappingBoxes()
    {
        var a = Box(Vector3.zero, new Vector3(2, 2, 2));
        var b = Box(new Vector3(1, 0, 0), new Vector3(2, 2, 2));
        // a spans x -1..1 and b spans 0..2, so the union covers -1..2 (3*2*2 = 12) and the overlap
        // covers 0..1 (1*2*2 = 4).
        Assert.Equal(12, Volume(CSG.Union(a, b)), 2);
        var both = CSG.Intersect(a, b);
        Assert.Equal(4, Volume(both), 2);
        Assert.True(both.vertices.All(p => p.x >= -1e-4f && p.x <= 1.0001f));
    }

    [Fact]
    public void DisjointBoxesIntersectToNothing()
    {
        var a = Box(Vector3.zero, Vector3.one);
        var b = Box(new Vector3(5, 0, 0), Vector3.one);
        Assert.Equal(0, CSG.Intersect(a, b).vertexCount);
    }

    [Fact]
    public void ZeroSizeBrushLeavesTheBoxWhole()
    {
        var wall = Box(Vector3.zero, new Vector3(10, 10, 2));
        var brush = Box(Vector3.zero, Vector3.zero);
        var mesh = CSG.Subtract(wall, brush);
        Assert.Equal(200, Volume(mesh), 2);
        Assert.Equal(2, Crossings(mesh, new Vector3(0.1f, 0.2f, -10), Vector3.forward));
    }
}
