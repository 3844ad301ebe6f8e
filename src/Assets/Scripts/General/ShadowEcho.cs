using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In echo mode, registers this object with MgrShadowEcho while its mesh is in view and inside any
/// enabled light. CastShadow projects the mesh onto the ground from each light, building a shadow
/// mesh with outlines.
/// </summary>
public class ShadowEcho : MonoBehaviour 
{
	public enum LightDetection
	{
		WHOLE, 
		CENTRE, 
		POINTS
	}

	private const string SHADER_FIELD_FLASHING_TEXTURE = "_FlashingTex";
	private const string SHADER_FIELD_LIGHT_CORE_BLEND = "_LightCoreBlend";
	private const string SHADER_FIELD_LIGHT_CORE_THRESHOLD = "_LightCoreThreshold";

	public GameObject[] m_light;
	
	public MeshFilter m_gobMesh;
	public GameObject m_prefabEchoMesh;
	public GameObject m_prefabEchoOutline;
	public ComponentAnimatingTexture m_selectionFlash;
	public Texture m_flashBlack;
	public Vector2 m_flashSpeed = new Vector2(4f, 4f);
	public LightDetection m_inLight = LightDetection.POINTS;
	public Vector3[] m_inLightPoints;
	
	private Light[] m_lightSrc;
	private int[] m_shadowTri;
	private Vector3[] m_shadowVert;

	private bool m_bIsEchoMode;
	private bool m_bIsAddedToMgr;
	/// <summary>
	/// A count rather than a flag, since several panels can hit it. While it is above zero, the
	/// object stays registered even outside every light.
	/// </summary>
	private int m_hitByAltLight; // 0 == false, > 0 == true
	private Vector2 m_initialFlashSpeed;
	private float m_initialFlashLightCoreBlend;
	private float m_initialFlashLightCoreThreshold;
	private Texture m_initialFlashTexture;

	private void Start()
	{
		// Without echo mode, non-pushable objects drop this component and the flash. Destroy is
		// deferred, so the rest of Start still runs.
		if (!Main.Instance.m_echoModeEnabled)
		{
			if (!GetComponent<PushableBase>())
			{
				// object not pushable and shadow null, destroy
				// so we don't check or process it anymore
				Destroy(m_selectionFlash);
				Destroy(this);
			}
		}

		m_lightSrc = new Light[m_light.Length];
		for (int i = 0; i < m_light.Length; i++)
		{
			Light[] lights = m_light[i].GetComponentsInChildren<Light>(true); // need True to include disabled components, lights that are not already active
			if (lights.Length == 0)
			{
				Debug.LogWarning("GameObject " + name + " has no Light Source in any of its children!");
			}
			else{
				if (lights.Length > 1)
				{
					Debug.LogWarning("GameObject " + name + " has more than 1 Light source in its children, using the first one found.");
				}
				// Entries whose object has no Light stay null and are skipped later.
				m_lightSrc[i] = lights[0];
			}
		}

		// get the vertices of the Mesh
		m_shadowVert = m_gobMesh.mesh.vertices;
		m_shadowTri = m_gobMesh.mesh.triangles;

		m_bIsEchoMode = false;
		m_bIsAddedToMgr = false;
		
		// backup initial prefab properties
		if (m_selectionFlash)
		{
			m_initialFlashSpeed = m_selectionFlash.speed;
			m_initialFlashTexture = m_selectionFlash.renderer.material.GetTexture(SHADER_FIELD_FLASHING_TEXTURE);
			m_initialFlashLightCoreBlend =	m_selectionFlash.renderer.material.GetFloat(SHADER_FIELD_LIGHT_CORE_BLEND);
			m_initialFlashLightCoreThreshold = m_selectionFlash.renderer.material.GetFloat(SHADER_FIELD_LIGHT_CORE_THRESHOLD);
		}
	}

	private void OnEnable()
	{	
		Messenger.Listen(typeof(MessageShadowEchoMode), OnEchoMode);
	}

	private void OnDisable()
	{
		Messenger.Remove(typeof(MessageShadowEchoMode), OnEchoMode);
	}

	private void Update()
	{
		if (m_bIsEchoMode)
		{
			// check for visual
			if (!Utility.IsInCameraView(m_gobMesh.renderer.bounds))
			{
				// Out of view, the registration is left as it is.
				return;
			}

			bool bIsIn = false;
			foreach (Light light in m_lightSrc)
			{
				if (light == null)
				{
					continue;	// its object has no Light (warned at Start)
				}
				Debug.Log(light.transform.position);
				if (light.enabled)
				{
					if (IsMeshInLight(light.gameObject)) // if the object is in ANY lights
					{
						if (!m_bIsAddedToMgr)
						{
							MgrShadowEcho.Instance.AddShadowEchoable(gameObject);
							m_bIsAddedToMgr = true;
						}

						// done checking light, break
						bIsIn = true;
						break;
					}					
				}	
			}

			// Runs every frame while the object is out of all lights, even if it was already
			// removed.
			if (!bIsIn && m_hitByAltLight == 0)
			{
				MgrShadowEcho.Instance.RemoveShadowEchoable(gameObject);
				m_bIsAddedToMgr = false;
			}
		}
	}

	private void OnEchoMode(Message m)
	{
		MessageShadowEchoMode mEcho = (MessageShadowEchoMode)m;
		m_bIsEchoMode = mEcho.shadowEchoMode;
		if (!m_bIsEchoMode)
		{
			SetUnselectedFlash();	// reset flash
			m_bIsAddedToMgr = false;
		}
	}

	private void DoShadowEcho()
	{
		// Clears the manager's existing echoes, then draws one shadow per enabled light.
		if (m_bIsEchoMode && m_lightSrc.Length > 0)
		{
			MgrShadowEcho.Instance.CleanUpEchoes();
			
			// if selected, do echo
			foreach (Light light in m_lightSrc)
			{
				if (light != null && light.enabled)
				{
                    DrawShadow(light.gameObject);
				}
			}
		}
	}

	private bool IsMeshInLight(GameObject lightObject)
	{
		// if light is behind it or not causing any shadow, return
		Vector3 lightDirection = lightObject.transform.rotation * Vector3.forward;
		float lightCosAngle = 0f;
		{
			// need to calculate spotlight cos angle between axis and outline (adjacent)
			lightCosAngle = Mathf.Cos(lightObject.light.spotAngle/2f/180f*(float)Math.PI);
		}

		switch (m_inLight)
		{
		// CENTRE tests the average of the world vertices, which must also be above y = 0.
		case LightDetection.CENTRE:
			{
				Vector3 centre = Vector3.zero;
				foreach (Vector3 vertex in m_gobMesh.mesh.vertices)
				{
					centre += m_gobMesh.transform.TransformPoint(vertex);
				}

				centre /= (float)m_gobMesh.mesh.vertices.Length;

				return PointInLight(centre, lightObject.transform.position, lightDirection,
		                             lightCosAngle, lightObject.light.range) && centre.y > 0f;
			}
		// WHOLE needs every vertex lit and at or above y = 0.
		case LightDetection.WHOLE:
			{
				foreach (Vector3 vertex in m_gobMesh.mesh.vertices)
				{
					Vector3 vertPos = m_gobMesh.transform.TransformPoint(vertex);
					if (!PointInLight(vertPos, lightObject.transform.position, lightDirection, 
					             lightCosAngle, lightObject.light.range))
					{
						return false;
					}
					if (vertPos.y < 0f)
					{
						return false;
					}
				}
				return true;
			}
		// POINTS are in the mesh's local space; an empty array counts as lit.
		case LightDetection.POINTS:
			{
				foreach (Vector3 point in m_inLightPoints)
				{
					Vector3 vertPos = m_gobMesh.transform.TransformPoint(point);
					if (!PointInLight(vertPos, lightObject.transform.position, lightDirection, 
					                  lightCosAngle, lightObject.light.range))
					{
						return false;
					}
					if (vertPos.y < 0f)
					{
						return false;
					}
				}
				return true;
			}
		}
		return false;
	}

	private bool PointInLight(Vector3 position, Vector3 lightPosition, Vector3 lightDirection, float lightCosAngle, float lightRange)
	{
		Vector3 rayDirection = (position - lightPosition).normalized;
		float rayLength = (position - lightPosition).magnitude;
		if (rayLength > lightRange)
		{
			return false;
		}

		// The dot of two unit vectors is the cosine of the angle off the light's axis.
		if (Vector3.Dot(lightDirection, rayDirection) < lightCosAngle) // incorrect angle != affect by light
		{
			return false;
		}

		RaycastHit hit;
		// The ray counts as blocked only by a world collider that is not this object or its child.
		if (Physics.Raycast(lightPosition, rayDirection, out hit, rayLength, Settings.LAYERMASK_WORLD_ONLY) &&
		    !hit.collider.transform.IsChildOf(transform) && hit.collider != collider)
		{
			return false;
		}

		return true;
	}

	private void DrawShadow(GameObject lightObject)
	{
		// check if in light
		if (!IsMeshInLight(lightObject))
		{
			return;
		}

		int vertIndex = 0;
		foreach (Vector3 vertex in m_gobMesh.mesh.vertices)
		{
			// change local to world first
			Vector3 worldPosition = m_gobMesh.transform.TransformPoint(vertex);
			// Vertices below ground are clamped to it.
			if (worldPosition.y < 0f)
			{
				worldPosition.y = 0f;
			}

			// calculate the linePlanIntersection
			Vector3 vPointIntersected;
			Vector3 vectorDir = (worldPosition - lightObject.transform.position).normalized;
			if (Math3D.LinePlaneIntersection(out vPointIntersected, 
			                                 lightObject.transform.position,
			                                 vectorDir,
			                                 Vector3.up /* normal to ground */,
			                                 Vector3.zero))
			{
				Vector3 vectorDirInterToSource = (vPointIntersected - lightObject.transform.position).normalized;
				// Same direction means the ground hit lies ahead of the light along the ray
				// through the vertex. Otherwise the vertex is not below the light.
				if (vectorDir == vectorDirInterToSource)
				{
					// on light's side, is shadow
					float distToSrc = Vector3.Distance(vPointIntersected, lightObject.transform.position);
					if (distToSrc > lightObject.light.range)
					{
						// point not in the light's range, have to cut it off
						Vector3 vImaginaryPoint = lightObject.transform.position + (vectorDir * lightObject.light.range);
						m_shadowVert[vertIndex] = vImaginaryPoint;
					}
					else
					{
						// else use the retrieved intersection pt
						m_shadowVert[vertIndex] = vPointIntersected;
					}
				}
				else
				{
					// else is not shadow, place shadow on other side
					Vector3 vImaginaryPoint = lightObject.transform.position + (vectorDir * lightObject.light.range);
					// The point at range along the ray is flattened onto the ground.
					m_shadowVert[vertIndex] = Math3D.ProjectPointOnPlane(Vector3.up, Vector3.zero, vImaginaryPoint);
				}
				// regardless, shadow has to be on the ground
				m_shadowVert[vertIndex].y = Settings.SHADOWMESH_HEIGHT;	// above ground shadow

			}
			else
			{
				// That index keeps its previous m_shadowVert value.
				Debug.Log("Light direction is parallel to floor. What are the odds of that happening...");
			}

			++vertIndex;
		}

		// generate mesh simplifier for more efficient shadow mesh
		MeshSimplifier shadowMesh = new MeshSimplifier(m_shadowVert, m_shadowTri);
		shadowMesh.SimplifyMesh();

		// create the shadow gob
		GameObject shadowGob = (GameObject)Instantiate(m_prefabEchoMesh);
		shadowGob.layer = LayerMask.NameToLayer("IgnoreGlobalLight");
		MgrShadowEcho.Instance.GobShadowMesh.Add(shadowGob);

		// create their meshes
		Mesh mesh = new Mesh();	// use a new mesh each time since we wanna change the shadow mesh again
		// The first n vertices are the simplified top. The next n copy them at y = -0.1, so vertex
		// i + n lies under vertex i.
		List<Vector3> meshVert = new List<Vector3>(shadowMesh.SimplifiedMeshVertices.Length * 2);	// 1:1 vert mapping + "shell" mesh
		for (int i = 0; i < shadowMesh.SimplifiedMeshVertices.Length * 2; ++i)
		{
			if (i < shadowMesh.SimplifiedMeshVertices.Length)
			{
				meshVert.Add(shadowMesh.SimplifiedMeshVertices[i]);
			}
			else
			{
				// duplicate vertices with local -y offset
				Vector3 lower = shadowMesh.SimplifiedMeshVertices[i - shadowMesh.SimplifiedMeshVertices.Length];
				lower.y = -0.1f;
				meshVert.Add(lower);
			}
		}

		mesh.vertices = meshVert.ToArray();
		List<int> triIndices = new List<int>(shadowMesh.SimplifiedTriangles.Length + (shadowMesh.SimplifiedMeshVertices.Length * 6));	// 2 triangles for each side of shell (6 ints), existing tris(with offset) + triangle fan of shell
		triIndices.AddRange(shadowMesh.SimplifiedTriangles);

		// for connecting shell, basically connecting the top & bottom points w a begin, begin+1 point, per triangle
		// begin 	-- bottom
		// begin + 1 -- top
		// begin + offset -- for the bottom tri, clockwise manner
		// begin + 1 -- top tri
		// begin + 1 + offset -- top tri
		// begin + offset -- for bottom tri, clockwise manner
		bool bAreVerticesClockwise = VectorMath.AreVerticesClockwise(shadowMesh.SimplifiedMeshVertices); 
		// The outline is walked forward from 0 if clockwise, otherwise backward from n - 1, so the
		// side faces wind the same way.
		int index = (bAreVerticesClockwise ? 0 : shadowMesh.SimplifiedMeshVertices.Length - 1); 
		do
		{
			int nextIndex;
			if (bAreVerticesClockwise)
			{
				nextIndex = (index + 1 < shadowMesh.SimplifiedMeshVertices.Length ? index + 1 : 0);
			}
			else
			{
				nextIndex = (index - 1 >= 0 ? index - 1 : shadowMesh.SimplifiedMeshVertices.Length - 1);
			}
			
			// Two triangles per edge: (i, next, i + n) and (next, next + n, i + n). With n = 4 and
			// i = 3 clockwise, that gives (3,0,7) and (0,4,7).
			triIndices.Add(index);
			triIndices.Add(nextIndex);
			triIndices.Add(index + shadowMesh.SimplifiedMeshVertices.Length);
			
			triIndices.Add(nextIndex);
			triIndices.Add(nextIndex + shadowMesh.SimplifiedMeshVertices.Length);
			triIndices.Add(index + shadowMesh.SimplifiedMeshVertices.Length);

			// Runs exactly n times, one quad per edge, including the wrap-around edge.
			if (bAreVerticesClockwise)
			{
				++index;
				if (index == shadowMesh.SimplifiedMeshVertices.Length)
				{
					break;
				}
			}
			else
			{
				--index;
				if (index < 0)
				{
					break;
				}
			}

		} while (true);

		mesh.triangles = triIndices.ToArray();
		mesh.uv = shadowMesh.Vec3ToVec2(mesh.vertices);
		mesh.RecalculateNormals();

		// set the collider's mesh
		MeshCollider meshCollider = shadowGob.GetComponentInChildren<MeshCollider>();
		meshCollider.sharedMesh = mesh;
		// The collider is lifted 0.02 above the drawn mesh.
		meshCollider.transform.position += Vector3.up * 0.02f;

		// set the new mesh for drawing
		shadowGob.GetComponent<MeshFilter>().mesh = mesh;
		// The vertices are world positions, so the object sits at the origin.
		shadowGob.transform.position = Vector3.zero;

		// create the shadow outlines
        for (int i = 0; i < shadowMesh.SimplifiedMeshVertices.Length; ++i)
        {
            // The last vertex wraps to 0 to close the loop.
            int nextIndex = (i == shadowMesh.SimplifiedMeshVertices.Length - 1 ? 0 : i + 1);
            Vector3 vRef = shadowMesh.SimplifiedMeshVertices[i] - shadowMesh.SimplifiedMeshVertices[nextIndex];
            GameObject outline = (GameObject)Instantiate(m_prefabEchoOutline);
            // place it in the middle of 2 points
            outline.transform.position = (shadowMesh.SimplifiedMeshVertices[i] + 
            		shadowMesh.SimplifiedMeshVertices[nextIndex]) / 2f;

            // rotate it to look at one of the pts first
            outline.transform.rotation = Quaternion.LookRotation(vRef);
            // The z scale equals the edge length, so the strip spans both ends; the texture tiles
            // 5 times per unit.
            outline.transform.localScale = new Vector3(0.05f, 1f, vRef.magnitude);
            outline.renderer.material.mainTextureScale = new Vector2(1f, outline.transform.localScale.z * 5f);

            // add to mgr ref list
            MgrShadowEcho.Instance.AddOutlineObject(outline);
        }

		// message mgr
		new MessageShadowEchoCreated(lightObject.GetComponent<LightHitBase>(), gameObject, shadowGob);
     }

	public void CastShadow()
	{
		DoShadowEcho();
	}

	public void IncreaseHitByAltLight()
	{
		m_hitByAltLight++;
	}

	public void DecreaseHitByAltLight()
	{
		m_hitByAltLight--;
		// Clamped at zero, so an unmatched decrease cannot leave the count negative.
		if (m_hitByAltLight < 0)
		{
			m_hitByAltLight = 0;
			Debug.LogWarning("[ShadowEcho] m_hitByAltLight < 0!");
		}
	}

	public void SetUnselectedFlash()
	{
		if (m_selectionFlash)
		{
			m_selectionFlash.speed = m_initialFlashSpeed;
            m_selectionFlash.renderer.material.SetTexture(SHADER_FIELD_FLASHING_TEXTURE, m_initialFlashTexture);
            m_selectionFlash.renderer.material.SetFloat(SHADER_FIELD_LIGHT_CORE_BLEND, m_initialFlashLightCoreBlend);
            m_selectionFlash.renderer.material.SetFloat(SHADER_FIELD_LIGHT_CORE_THRESHOLD, m_initialFlashLightCoreThreshold);
		}
	}

	// Edit the glow colour for shadow echo object
	public void SetSelectedFlash()
	{
		// SetUnselectedFlash restores these values from the backup taken in Start.
		if (m_selectionFlash)
		{
			m_selectionFlash.speed = m_flashSpeed;
			m_selectionFlash.renderer.material.SetTexture(SHADER_FIELD_FLASHING_TEXTURE, m_flashBlack);
			m_selectionFlash.renderer.material.SetFloat(SHADER_FIELD_LIGHT_CORE_BLEND, 0f);
			m_selectionFlash.renderer.material.SetFloat(SHADER_FIELD_LIGHT_CORE_THRESHOLD, 1f);
		}
	}
}
