// Stand-in for Math3D (the Unify community's 3D geometry helpers; outside code that no registry serves):
// the four functions the game calls, computed.
using UnityEngine;

public static class Math3D
{
	// Where two lines (point and direction each) cross; false when they are parallel or do not meet.
	public static bool LineLineIntersection(out Vector3 intersection, Vector3 linePoint1, Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2)
	{
		Vector3 between = linePoint2 - linePoint1;
		Vector3 cross12 = Vector3.Cross(lineVec1, lineVec2);
		float crossSqr = cross12.sqrMagnitude;
		float scale = lineVec1.sqrMagnitude * lineVec2.sqrMagnitude;
		// parallel, or not in one plane (the gap between the lines is along cross12)
		if (crossSqr <= 1e-8f * scale || Mathf.Abs(Vector3.Dot(between, cross12)) > 1e-4f * Mathf.Sqrt(crossSqr) * Mathf.Max(1f, between.magnitude))
		{
			intersection = Vector3.zero;
			return false;
		}
		float s = Vector3.Dot(Vector3.Cross(between, lineVec2), cross12) / crossSqr;
		intersection = linePoint1 + lineVec1 * s;
		return true;
	}

	// Where a line (point and direction, both ways) meets a plane; false when it runs parallel to it.
	public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec, Vector3 planeNormal, Vector3 planePoint)
	{
		float denominator = Vector3.Dot(lineVec, planeNormal);
		if (Mathf.Abs(denominator) < 1e-8f)
		{
			intersection = Vector3.zero;
			return false;
		}
		float t = Vector3.Dot(planePoint - linePoint, planeNormal) / denominator;
		intersection = linePoint + lineVec * t;
		return true;
	}

	public static Vector3 ProjectPointOnPlane(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
	{
		Vector3 n = planeNormal.normalized;
		return point - n * Vector3.Dot(point - planePoint, n);
	}

	public static Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector)
	{
		Vector3 n = planeNormal.normalized;
		return vector - n * Vector3.Dot(vector, n);
	}
}
