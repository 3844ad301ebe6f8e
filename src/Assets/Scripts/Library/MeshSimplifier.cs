/*
 * Merges vertices that share a position, splits the index buffer into triangles, and marks every
 * vertex that lies strictly inside some triangle on the XZ plane. SimplifyMesh starts at the first
 * unmarked vertex and walks along triangle edges. Each step goes to the first neighbour that is
 * unmarked, is not yet collected, and whose link to the current vertex crosses no triangle edge.
 * The walk succeeds when the only usable neighbours are ones already collected. The collected
 * chain is then flattened to XZ and triangulated by Triangulator. The two result properties stay
 * null until a successful SimplifyMesh call.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshSimplifier
{
	private Vector3[] 	m_oriVertices;
	private int[]	 	m_oriTriangles;
	private List<Vector3> m_combinedVertices;
	/// <summary>
	/// Copy of the original indices, rewritten so that each entry points into m_combinedVertices.
	/// </summary>
	private int[]		m_combinedTriangles;
	/// <summary>
	/// Merged-vertex indices of the walk, in visiting order; they become the simplified polygon's
	/// corners.
	/// </summary>
	private List<int>	m_simpleVertIndices;
	private List<int[]> m_triangles;
	/// <summary>
	/// Merged-vertex indices found strictly inside a triangle; the walk never visits them.
	/// </summary>
	private List<int>	m_invalidVertices;
	private Vector3[]	m_simVertices;
	private int[]		m_simTriangles;

	bool				m_isSimplified;

	public MeshSimplifier(Vector3[] vertices, int[] triangles)
	{
		m_oriVertices = vertices;
		m_oriTriangles = triangles;

		m_combinedTriangles = new int[m_oriTriangles.Length];
		System.Array.Copy(m_oriTriangles, m_combinedTriangles, m_oriTriangles.Length);
		m_combinedVertices = new List<Vector3>();
		m_simpleVertIndices = new List<int>();
		m_triangles	= new List<int[]>();
		m_invalidVertices = new List<int>();

		// Order matters: triangles and the inside test both rely on the remapped indices that
		// MergeVertices produces.
		MergeVertices();
		BuildTriangleList();
		BuildInvalidList();
		
		m_isSimplified = false;
	}

	public Vector3[] SimplifiedMeshVertices
	{
		get{return m_simVertices;}
	}

	public int[] SimplifiedTriangles
	{
		get{return m_simTriangles;}
	}

	/// <summary>
	/// Adds the offset in place and returns the same array, so the caller's array is changed too.
	/// </summary>
	public Vector3[] VectorArrayAdd(Vector3[] vec3Array, Vector3 vec3)
	{
		for(int i = 0; i < vec3Array.Length; i ++)
		{
			vec3Array[i] += vec3;
		}

		return vec3Array;
	}


	public void SimplifyMesh()
	{

		int currVertIndex = 0;
		bool isSimplifyComplete = false;
		List<int> connectedVertices = new List<int>();

		// Find a vertex in the mesh that doesn't belong to other triangles.
		while(m_invalidVertices.Contains(currVertIndex))
		{
			currVertIndex++;
			if(currVertIndex >= m_combinedVertices.Count)
			{
				Debug.LogError("All vertices are within mesh.");
				break;
			}
		}
		m_simpleVertIndices.Add(currVertIndex);
		int testCounter = 0;

		while(!isSimplifyComplete)
		{
			// Find the 2 connections of the vertex.
			connectedVertices.Clear();
			foreach(int[] tri in m_triangles)
			{
				// The neighbours are the triangle's other two corners, and each one is added only
				// once even when several triangles share it.
				int index = System.Array.IndexOf(tri, currVertIndex);
				if(index > -1)
				{
					for(int i = 0; i < tri.Length; i++)
					{
						if(i != index)
						{
							if(!connectedVertices.Contains(tri[i]))
								connectedVertices.Add(tri[i]);
						}
					}
				}
			}
			if(connectedVertices.Count <= 0)
			{
				Debug.LogError("No connection");
			}

			// Remove the vertex that isn't valid.
			List<int> removeVertices = new List<int>();
			foreach(int v in connectedVertices)
			{
				if(m_invalidVertices.Contains(v))
				{
					removeVertices.Add(v);
				}
				else
				{
					// DoLineSegmentsIntersect reports only proper crossings. An edge that merely
					// shares the current vertex or neighbour as an endpoint does not remove the
					// neighbour.
					if(IsLineIntersectingTriangles(m_combinedVertices[v], m_combinedVertices[currVertIndex]))
					{
						removeVertices.Add(v);
					}
				}
			}
			foreach(int v in removeVertices)
			{
				connectedVertices.Remove(v);
			}

			if(connectedVertices.Count > 0)
			{
				bool isSimplifyVertFound = false;
				bool isSimConnected = false;
				// Find a vertex that's not in the simplified mesh.
				foreach(int v in connectedVertices)
				{
					// Takes the first uncollected neighbour in triangle-list order and moves the
					// walk there.
					if(!m_simpleVertIndices.Contains(v))
					{
						m_simpleVertIndices.Add(v);
						currVertIndex = v;
						connectedVertices.Clear();
						isSimplifyVertFound = true;
						break;
					}
					else
					{
						isSimConnected = true;
					}
				}

				if(!isSimplifyVertFound)
				{
					// Every usable neighbour was already collected, so the chain has come back
					// onto itself; only then is the result built.
					if(isSimConnected)
					{
						m_isSimplified = true;
					}
					else
					{
						Debug.LogError("Unable to simplify mesh");
					}
					isSimplifyComplete = true;
				}
			}
			else
			{
				Debug.LogError("No connected vertices");
			}

			// Stops the walk once it has taken more steps than there are merged vertices. With no
			// usable neighbour the walk makes no progress and ends only here.
			if(testCounter > m_combinedVertices.Count)
			{
				Debug.LogError("Over runn!");
				break;
			}
			testCounter ++;
		}

		if(m_isSimplified)
		{
			m_simVertices = new Vector3[m_simpleVertIndices.Count];
			int simVertIndex = 0;
			foreach(int i in m_simpleVertIndices)
			{
				m_simVertices[simVertIndex] = m_combinedVertices[i];
				simVertIndex ++;
			}
			// Only x and z are passed on, so the polygon is triangulated on the ground plane.
			Triangulator tr = new Triangulator(Vec3ToVec2(m_simVertices));
			m_simTriangles = tr.Triangulate();
		}
	}

	void MergeVertices()
	{
		for(int i = 0; i < m_oriVertices.Length; i++)
		{
			int index = -1;
			if(!m_combinedVertices.Contains(m_oriVertices[i]))
			{
				m_combinedVertices.Add(m_oriVertices[i]);
			}
			// Looks up the first merged vertex with this position. For example, vertices [A,B,A]
			// give merged [A,B], and original index 2 maps to 0.
			index = m_combinedVertices.IndexOf(m_oriVertices[i]);

			if(index == -1)
			{
				continue;
			}

			// Rewrites every triangle entry that still holds original index i. With [A,B,A] and
			// indices [0,1,2], the result is [0,1,0].
			for(int j = 0; j < m_combinedTriangles.Length; j++)
			{
				if(m_combinedTriangles[j] == i)
				{
					m_combinedTriangles[j] = index;
				}
			}
		}
	}

	void BuildTriangleList()
	{
		// Reads the indices in groups of three, so the index count must be a multiple of 3.
		for(int i = 0; i < m_combinedTriangles.Length; i = i + 3)
		{
			m_triangles.Add(new int[]{m_combinedTriangles[i], m_combinedTriangles[i+1], m_combinedTriangles[i+2]});
		}
	}

	void BuildInvalidList()
	{
		for(int i = 0; i < m_combinedVertices.Count; i++)
		{
			foreach(int[] triangle in m_triangles)
			{
				if(!m_invalidVertices.Contains(i))
				{
					// The inside test uses strict bounds, so a triangle's own corners and any
					// vertex lying on an edge are not marked.
					if(VectorMath.IsPointWithinTriangle(m_combinedVertices[i], m_combinedVertices[triangle[0]], m_combinedVertices[triangle[1]], m_combinedVertices[triangle[2]]))
					{
						m_invalidVertices.Add(i);
					}
				}
			}
		}
	}

	bool IsLineIntersectingTriangles(Vector3 point1, Vector3 point2)
	{
		foreach(int[] triangle in m_triangles)
		{
			// Tests the segment against all three edges of each triangle, using x and z only.
			if(VectorMath.DoLineSegmentsIntersect(point1.x, point1.z, 
				point2.x, point2.z, 
				m_combinedVertices[triangle[0]].x, 
				m_combinedVertices[triangle[0]].z, 
				m_combinedVertices[triangle[1]].x, 
				m_combinedVertices[triangle[1]].z))
			{
				return true;
			}
			else if(VectorMath.DoLineSegmentsIntersect(point1.x, point1.z, 
				point2.x, point2.z, 
				m_combinedVertices[triangle[0]].x, 
				m_combinedVertices[triangle[0]].z, 
				m_combinedVertices[triangle[2]].x, 
				m_combinedVertices[triangle[2]].z))
			{
				return true;
			}
			else if(VectorMath.DoLineSegmentsIntersect(point1.x, point1.z, 
				point2.x, point2.z, 
				m_combinedVertices[triangle[2]].x, 
				m_combinedVertices[triangle[2]].z, 
				m_combinedVertices[triangle[1]].x, 
				m_combinedVertices[triangle[1]].z))
			{
				return true;
			}
		}

		return false;
	}

	public Vector2 Vec3ToVec2(Vector3 vec)
	{
		return new Vector2(vec.x, vec.z);
	}

	public Vector2[] Vec3ToVec2(Vector3[] vec3Array)
	{
		Vector2[] vec2Array = new Vector2[vec3Array.Length];
		for (int i = 0; i < vec3Array.Length; i ++)
		{
			vec2Array[i] = Vec3ToVec2(vec3Array[i]);
		}

		return vec2Array;
	}


}
