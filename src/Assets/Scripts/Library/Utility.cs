using UnityEngine;

public class Utility 
{
	private const float 	GRID_SIZE = 1.0f;
	/// <summary>
	/// Returns whether the game object is within a provided layer.
	/// </summary>
	/// <returns><c>true</c>, if object in layer was ised, <c>false</c> otherwise.</returns>
	/// <param name="target">Target object.</param>
	/// <param name="targetLayer">Target layer.</param>
	public static bool isObjectInLayer(GameObject target, LayerMask targetLayer)
	{
		// Turns the layer index into its mask bit: layer 8 becomes 256.
		int layer = 1 << target.layer;
		return (layer & targetLayer.value) > 0;
	}

	/// <summary>
	/// Determines whether the specified player is looking at target provided with an allowance val.
	/// </summary>
	/// <returns><c>true</c> if the specified player is looking at target, was looked at the target; otherwise, <c>false</c>.</returns>
	/// <param name="source">the game object to check from.</param>
	/// <param name="target">the position of target to look at.</param>
	/// <param name="allowance">Distance between the direction of the source and the target.</param>
	public static bool isLookingAt(GameObject source, Vector3 target, float allowance)
	{
		Vector3 lookAtTarget = target;
		Vector3 character = source.transform.position;
		lookAtTarget.y = 0;
		character.y = 0;

		Vector3 direction = (lookAtTarget - character).normalized;

		// Both are unit vectors, so the squared distance is 2 − 2cos θ. Allowance 1 accepts within
		// 60°, 2 within 90°. Only the target direction is flattened; forward keeps its y.
		return (source.transform.forward - direction).sqrMagnitude < allowance;
	}

	/// <summary>
	/// A smaller size truncates and extra slots get padValue. The reference always ends up pointing
	/// at a new array, even when the size is unchanged.
	/// </summary>
	public static void ResizeArray<T>(ref T[] array, T padValue, int size)
	{
		T[] resized = new T[size];

		for(int i = 0; i < resized.Length; i++)
		{
			if(i < array.Length)
			{
				resized[i] = array[i];
			}
			else
			{
				resized[i] = padValue;
			}
		}

		array = resized;
	}

	public static Vector3 GetRoundedGridPos(Vector3 worldPos)
	{
		Vector3 roundedPos = new Vector3();
		// Mathf.RoundToInt sends halves to the even integer: 2.5 gives 2 and 3.5 gives 4. y is
		// kept as given.
		roundedPos.x = Mathf.RoundToInt(worldPos.x);
		for(float f = worldPos.x - roundedPos.x; f >= GRID_SIZE; f -= GRID_SIZE)
		{
			roundedPos.x ++;
		}

		roundedPos.y = worldPos.y;

		roundedPos.z = Mathf.RoundToInt(worldPos.z);
		for(float f = worldPos.z - roundedPos.z; f >= GRID_SIZE; f -= GRID_SIZE)
		{
			roundedPos.z ++;
		}

		return roundedPos;
	}

	public static void RoundStartAndEndPoints(ref iTweenPath path)
	{
		path.nodes[0] = GetRoundedGridPos(path.nodes[0]);
		if(path.nodeCount > 0)
			path.nodes[path.nodeCount - 1] = GetRoundedGridPos(path.nodes[path.nodeCount - 1]);
	}
	
	// Adjust to longest axis to 1, decreases other axis to 0
	public static Vector3 AlignVectorToXorZAxes(Vector3 v)
	{
		// After normalizing, the smaller of x and z becomes zero. y is left alone, so the result
		// need not be unit length: (3,0,4) gives (0,0,0.8).
		v.Normalize();
		if( Mathf.Abs(v.x) > Mathf.Abs(v.z))
		{
			v.z = 0.0f;
		}
		else if( Mathf.Abs(v.z) > Mathf.Abs(v.x))
		{
			v.x = 0.0f;
		}
		else if( v.x != 0.0f ) // equal, not both zero
		{
			// Equal magnitudes snap both to ±1, so (1,0,1) returns (1,0,1).
			v.x = v.x / Mathf.Abs(v.x);
			v.z = v.z / Mathf.Abs(v.z);
		}

		return v;
	}

	public static bool IsInCameraView(Bounds bounds)
	{
		// Tests against Camera.main.
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
		return GeometryUtility.TestPlanesAABB(planes, bounds);
	}

	/// <summary>
	/// Angles are in degrees. (0,1,0) rotated 90 about X gives (0,0,1).
	/// </summary>
	public static void RotateX(ref Vector3 v, float angle)
	{
		angle *= Mathf.Deg2Rad;
		float sin = Mathf.Sin(angle);
		float cos = Mathf.Cos(angle);

		float ty = v.y;
		float tz = v.z;
		v.y = cos * ty - sin * tz;
		v.z = cos * tz + sin * ty;
	}

	public static void RotateY(ref Vector3 v, float angle)
	{
		angle *= Mathf.Deg2Rad;
		float sin = Mathf.Sin(angle);
		float cos = Mathf.Cos(angle);
		
		float tx = v.x;
		float tz = v.z;
		// (0,0,1) rotated 90 gives (1,0,0).
		v.x = cos * tx + sin * tz;
		v.z = cos * tz - sin * tx;
	}

	public static void RotateZ(ref Vector3 v, float angle)
	{
		angle *= Mathf.Deg2Rad;
		float sin = Mathf.Sin(angle);
		float cos = Mathf.Cos(angle);
		
		float tx = v.x;
		float ty = v.y;
		// (1,0,0) rotated 90 gives (0,1,0).
		v.x = cos * tx - sin * ty;
		v.y = cos * ty + sin * tx;
	}
}
