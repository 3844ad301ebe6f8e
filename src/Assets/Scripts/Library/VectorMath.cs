using UnityEngine;

public class VectorMath 
{
	public VectorMath()
	{

	}
	/// <summary>
	/// Computes the direction of three points, used to check whether two line segments intersect
	/// </summary>
	/// <returns>The direction.</returns>
	/// <param name="xi">The x coordinate.</param>
	/// <param name="yi">The y coordinate.</param>
	/// <param name="xj">The x coordinate.</param>
	/// <param name="yj">The y coordinate.</param>
	/// <param name="xk">The x coordinate.</param>
	/// <param name="yk">The y coordinate.</param>
	public static int ComputeDirection(double xi, double yi, double xj, double yj, double xk, double yk) 
	{
		// Sign of the 2D cross product (k − i) × (j − i). It is 0 when the three points are
		// collinear.
		double a = (xk - xi) * (yj - yi);
		double b = (xj - xi) * (yk - yi);
		return a < b ? -1 : a > b ? 1 : 0;
	}

	/// <summary>
	/// Do the line segments intersect?
	/// </summary>
	/// <returns><c>true</c>, if intersect, <c>false</c> otherwise.</returns>
	/// <param name="x1">X1 coordinate.</param>
	/// <param name="y1">Y1 coordinate.</param>
	/// <param name="x2">X2 coordinate.</param>
	/// <param name="y2">Y2 coordinate.</param>
	/// <param name="x3">X3 coordinate.</param>
	/// <param name="y3">Y3 coordinate.</param>
	/// <param name="x4">X4 coordinate.</param>
	/// <param name="y4">Y4 coordinate.</param>
	public static bool DoLineSegmentsIntersect(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4) 
	{
		// Only strict crossings count: shared endpoints, touching and collinear overlap all return
		// false. (0,0)–(2,2) crosses (0,2)–(2,0); (0,0)–(1,1) and (1,1)–(2,0) do not.
		int d1 = ComputeDirection(x3, y3, x4, y4, x1, y1);
		int d2 = ComputeDirection(x3, y3, x4, y4, x2, y2);
		int d3 = ComputeDirection(x1, y1, x2, y2, x3, y3);
		int d4 = ComputeDirection(x1, y1, x2, y2, x4, y4);
		return (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) &&
		        ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0)));
	}

	/// <summary>
	/// Determines whether the point is within the triangle.
	/// </summary>
	/// <returns><c>true</c> if the point is within the triangle; otherwise, <c>false</c>.</returns>
	/// <param name="point">Point.</param>
	/// <param name="t1">T1.</param>
	/// <param name="t2">T2.</param>
	/// <param name="t3">T3.</param>
	public static bool IsPointWithinTriangle(Vector3 point, Vector3 t1, Vector3 t2, Vector3 t3)
	{
		// Works in XZ and ignores y.
		Vector2 v0 = new Vector2(t3.x, t3.z) - new Vector2(t1.x, t1.z);
		Vector2 v1 = new Vector2(t2.x, t2.z) - new Vector2(t1.x, t1.z);
		Vector2 v2 = new Vector2(point.x, point.z) - new Vector2(t1.x, t1.z);

		// Compute dot products
		float dot00 = Vector2.Dot(v0, v0);
		float dot01 = Vector2.Dot(v0, v1);
		float dot02 = Vector2.Dot(v0, v2);
		float dot11 = Vector2.Dot(v1, v1);
		float dot12 = Vector2.Dot(v1, v2);
		
		// Compute barycentric coordinates
		float invDenom = 1 / (dot00 * dot11 - dot01 * dot01);
		float u = (dot11 * dot02 - dot01 * dot12) * invDenom;
		// The bounds are strict: a point on an edge or corner is outside, so a triangle's own
		// vertices never count as within it.
		float v = (dot00 * dot12 - dot01 * dot02) * invDenom;

		
		// Check if point is in triangle
		return (u > 0) && (v > 0) && (u + v < 1);
	}

	/// <summary>
	/// Determine whether the vertices are drawn clockwise?
	/// </summary>
	/// <returns><c>true</c> if vertices are drawn clockwise; otherwise, <c>false</c>.</returns>
	/// <param name="vertices">Vertices.</param>
	public static bool AreVerticesClockwise(Vector3[] vertices)
	{
		// Shoelace sum in XZ. (0,0),(1,0),(1,1) as (x,z) sum to 1, giving 0.5 and true. An empty
		// array gives false.
		float sum = 0;
		for (int i = 0; i < vertices.Length; i ++)
		{
			int nexti = (i+1)%vertices.Length;
			sum += vertices[i].x * vertices[nexti].z;
			sum -= vertices[nexti].x * vertices[i].z;
		}

		return (sum / 2) > 0;
	}
}
