// The geometry that shadow echoes rest on: the outline of a projected mesh (MeshSimplifier), its triangulation
// (Triangulator) and the 2D tests on the floor plane (VectorMath).
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GeometryTests
{
	static float TriangleArea(Vector3 a, Vector3 b, Vector3 c)
	{
		return Vector3.Cross(b - a, c - a).magnitude / 2f;
	}

	// A unit block at x 8..9 seen by a light at (7, 5, 0): its base stays, its top is cast to x 8.25..9.5, z -0.625..0.625.
	static readonly Vector3[] SHADOW = {
		new Vector3(8f, 0f, -0.5f), new Vector3(9f, 0f, -0.5f), new Vector3(9.5f, 0f, -0.625f), new Vector3(8.25f, 0f, -0.625f),
		new Vector3(8f, 0f, 0.5f), new Vector3(9f, 0f, 0.5f), new Vector3(9.5f, 0f, 0.625f), new Vector3(8.25f, 0f, 0.625f) };
	/// <summary>
	/// Twelve triangles, two for each face of the box, indexing SHADOW.
	/// </summary>
	static readonly int[] CUBE_TRIS = { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4, 3, 7, 6, 3, 6, 2, 0, 4, 7, 0, 7, 3, 1, 2, 6, 1, 6, 5 };
	/// <summary>
	/// The cast top, 1.25 by 1.25 = 1.5625, plus the strip at x 8 to 8.25 with sides 1 and 1.25 =
	/// 0.28125, giving 1.84375.
	/// </summary>
	const float SHADOW_AREA = 1.25f * 1.25f + 0.25f * (1f + 1.25f) / 2f;

	static void AssertOutlineOfShadow(MeshSimplifier simplifier)
	{
		Vector3[] outline = simplifier.SimplifiedMeshVertices;
		// the base's far corners lie inside the cast top face: they are dropped; the outline goes round the rest in order
		Assert.Equal(6, outline.Length);
		Assert.DoesNotContain(new Vector3(9f, 0f, -0.5f), outline);
		Assert.DoesNotContain(new Vector3(9f, 0f, 0.5f), outline);
		// Shoelace sum on the floor plane (x, z). Its absolute half is the area whichever way the
		// outline runs.
		float shoelace = 0f;
		for (int i = 0; i < outline.Length; ++i) {
			Vector3 a = outline[i], b = outline[(i + 1) % outline.Length];
			shoelace += a.x * b.z - b.x * a.z;
		}
		Assert.Equal(SHADOW_AREA, Mathf.Abs(shoelace) / 2f, 3);
		int[] triangles = simplifier.SimplifiedTriangles;
		// Six outline vertices give four triangles, so twelve indices.
		Assert.Equal(12, triangles.Length);
		float area = 0f;
		for (int i = 0; i < triangles.Length; i += 3) {
			area += TriangleArea(outline[triangles[i]], outline[triangles[i + 1]], outline[triangles[i + 2]]);
		}
		Assert.Equal(SHADOW_AREA, area, 3);
	}

	[Fact]
	public void TheSimplifierKeepsTheOutlineOfAShadowMeshAndTriangulatesIt()
	{
		MeshSimplifier simplifier = new MeshSimplifier(SHADOW, CUBE_TRIS);
		simplifier.SimplifyMesh();
		AssertOutlineOfShadow(simplifier);

		// a mesh as Unity imports it, each face with its own copies of the corners: the copies are merged first
		List<Vector3> split = new List<Vector3>();
		List<int> splitTris = new List<int>();
		foreach (int index in CUBE_TRIS) {
			splitTris.Add(split.Count);
			split.Add(SHADOW[index]);
		}
		simplifier = new MeshSimplifier(split.ToArray(), splitTris.ToArray());
		simplifier.SimplifyMesh();
		AssertOutlineOfShadow(simplifier);
	}

	// Triangles face up (clockwise seen from above, Unity's front face) whichever way round the outline goes.
	static void AssertTriangulatesFacingUp(Vector2[] polygon, float expectedArea)
	{
		int[] triangles = new Triangulator(polygon).Triangulate();
		// A simple polygon of n corners always takes n - 2 triangles.
		Assert.Equal(3 * (polygon.Length - 2), triangles.Length);
		float area = 0f;
		for (int i = 0; i < triangles.Length; i += 3) {
			Vector3 a = new Vector3(polygon[triangles[i]].x, 0f, polygon[triangles[i]].y);
			Vector3 b = new Vector3(polygon[triangles[i + 1]].x, 0f, polygon[triangles[i + 1]].y);
			Vector3 c = new Vector3(polygon[triangles[i + 2]].x, 0f, polygon[triangles[i + 2]].y);
			Assert.True(Vector3.Cross(b - a, c - a).y > 0f);
			area += TriangleArea(a, b, c);
		}
		Assert.Equal(expectedArea, area, 3);
	}

	[Fact]
	public void TheTriangulatorCoversConvexAndConcaveOutlinesEitherWayRound()
	{
		Vector2[] square = { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) };
		// An L shape of area 3 whose concave corner is at (1, 1).
		Vector2[] ell = { new Vector2(0f, 0f), new Vector2(2f, 0f), new Vector2(2f, 1f), new Vector2(1f, 1f), new Vector2(1f, 2f), new Vector2(0f, 2f) };
		AssertTriangulatesFacingUp(square, 1f);
		AssertTriangulatesFacingUp(ell, 3f);
		System.Array.Reverse(ell);
		AssertTriangulatesFacingUp(ell, 3f);
		// Two points enclose nothing, so no triangles come back.
		Assert.Empty(new Triangulator(new Vector2[] { Vector2.zero, Vector2.one }).Triangulate());
	}

	[Fact]
	public void SegmentsIntersectOnlyWhenTheyCrossAndPointsAreInATriangleOnlyStrictlyInside()
	{
		Assert.True(VectorMath.DoLineSegmentsIntersect(0, 0, 2, 2, 0, 2, 2, 0));
		Assert.False(VectorMath.DoLineSegmentsIntersect(0, 0, 1, 1, 0, 2, 0.9, 1.1));	// would cross if longer
		Assert.False(VectorMath.DoLineSegmentsIntersect(0, 0, 1, 1, 1, 1, 2, 0));		// meet at an end
		Assert.False(VectorMath.DoLineSegmentsIntersect(0, 0, 2, 0, 1, 0, 3, 0));		// overlap along one line

		Vector3 t1 = new Vector3(0f, 0f, 0f), t2 = new Vector3(2f, 0f, 0f), t3 = new Vector3(0f, 0f, 2f);
		Assert.True(VectorMath.IsPointWithinTriangle(new Vector3(0.5f, 7f, 0.5f), t1, t2, t3));	// height is ignored
		Assert.False(VectorMath.IsPointWithinTriangle(new Vector3(1.5f, 0f, 1.5f), t1, t2, t3));
		// A corner of the triangle itself doesn't count as inside.
		Assert.False(VectorMath.IsPointWithinTriangle(t2, t1, t2, t3));
		Assert.False(VectorMath.IsPointWithinTriangle(new Vector3(1f, 0f, 0f), t1, t2, t3));	// on an edge

		Vector3[] outline = { t1, t2, new Vector3(2f, 0f, 2f), t3 };
		Assert.True(VectorMath.AreVerticesClockwise(outline));
		System.Array.Reverse(outline);
		Assert.False(VectorMath.AreVerticesClockwise(outline));
	}
}
