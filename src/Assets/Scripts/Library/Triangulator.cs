/*
 * Triangulates a simple 2D polygon by ear clipping. The signed area sets the order of V so that
 * the walk runs counter-clockwise. Snip accepts a corner when it is convex and holds no other
 * remaining point; the middle corner is then cut off until only two points are left. If no ear is
 * found after 2·vertsLeft tries, the triangles found so far are returned. The index list is
 * reversed at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class Triangulator
{
	private List<Vector2> m_points = new List<Vector2>();
	
	public Triangulator(Vector2[] points) 
	{
		m_points = new List<Vector2>(points);
	}
	
	public int[] Triangulate() 
	{
		List<int> indices = new List<int>();


		int n = m_points.Count;
		if (n < 3)
		{
			return indices.ToArray();
		}
		
		int[] V = new int[n];
		// The shoelace area is positive for counter-clockwise input. For the square
		// (0,0),(1,0),(1,1),(0,1) it gives 1, so V stays 0..3.
		if (Area() > 0) 
		{
			for (int v = 0; v < n; v++)
				V[v] = v;
		}
		else
		{
			for (int v = 0; v < n; v++)
				V[v] = (n - 1) - v;
		}

		int vertsLeft = n;
		// Budget of failed ear tests, reset after each clip. Running out means no ear was found in
		// two full passes.
		int count = 2 * n; 
		int nv = n-1;
		for(int m = 0; vertsLeft>2; )
		{
			/* if we loop, it is probably a non-simple polygon */
			if (0 >= (count--))
			{
				//** Triangulate: ERROR - probable bad polygon!
				return indices.ToArray();
			}

			int u, w;
			
			/* three consecutive vertices in current polygon, <u,v,w> */
			u = nv; 
			// The three-index window wraps around the shrinking V; indices at or past vertsLeft
			// fall back to 0.
			if (vertsLeft <= u) 
				u = 0; /* previous */
			nv = u + 1; 
			if (vertsLeft <= nv) 
				nv = 0; /* new v    */
			w = nv + 1; 
			if (vertsLeft <= w) 
				w = 0; /* next     */
			
			if (Snip(u,nv,w,vertsLeft,V))
			{
				int a, b, c, s, t;
				/* true names of the vertices */
				a = V[u]; 
				b = V[nv]; 
				c = V[w]; 
				
				/* output Triangle */
				indices.Add(a);
				indices.Add(b);
				indices.Add(c);

				m++;
				
				// Removes the clipped middle corner by shifting the later entries of V down one.
				for (s=nv, t=nv+1;t<vertsLeft;s++,t++) 
					V[s] = V[t]; 

				vertsLeft--;

				// reset error detection counter
				count = 2*vertsLeft;	
			}		

		}

		// Reverses both the triangle order and each triangle's winding. For the square, [3,0,1,
		// 1,2,3] becomes [3,2,1, 1,0,3].
		indices.Reverse();
		return indices.ToArray();
	}

	private float Area() 
	{	
		int n = m_points.Count;
		float A = 0.0f;
		for(int p = n - 1, q = 0; q < n; p=q++)
		{
			Vector2 pval = m_points[p];
			Vector2 qval = m_points[q];
			A += pval.x * qval.y - qval.x * pval.y;
		}
		return (A * 0.5f);
	}

	private bool Snip(int u, int v, int w, int n, int[] V)
	{
		int p;
		Vector2 A = m_points[V[u]];
		Vector2 B = m_points[V[v]];
		Vector2 C = m_points[V[w]];

		// A cross product at or below Epsilon means the corner is reflex or collinear, so it
		// cannot be an ear.
		if ( Mathf.Epsilon > (((B.x-A.x)*(C.y-A.y)) - ((B.y-A.y)*(C.x-A.x))) ){
			return false;
		}
		
		for (p=0;p<n;p++)
		{
			if ((p == u) || (p == v) || (p == w)) 
				continue;
			Vector2 P = m_points[V[p]];
			
			if (InsideTriangle(A,B,C,P))
				return false;
		}
		
		return true;
	}

	private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
	{
		float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
		float cCROSSap, bCROSScp, aCROSSbp;
		
		ax = C.x - B.x;  ay = C.y - B.y;
		bx = A.x - C.x;  by = A.y - C.y;
		cx = B.x - A.x;  cy = B.y - A.y;
		apx= P.x - A.x;  apy= P.y - A.y;
		bpx= P.x - B.x;  bpy= P.y - B.y;
		cpx= P.x - C.x;  cpy= P.y - C.y;
		
		aCROSSbp = ax * bpy - ay * bpx;
		cCROSSap = cx * apy - cy * apx;
		bCROSScp = bx * cpy - by * cpx;
		
		// Points on an edge count as inside, so a point touching the candidate triangle blocks the
		// clip.
		return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
	}
}
