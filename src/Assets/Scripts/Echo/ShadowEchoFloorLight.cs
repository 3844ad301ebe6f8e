using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(FloorLightPanel))]
public class ShadowEchoFloorLight : MonoBehaviour 
{
	public GameObject m_shadowMeshObj;
	public GameObject m_outlineObj;
	
	private FloorLightPanel m_floorLight;
	private LightHitFromFloor m_floorLightHit;
	private bool m_bIsEchoMode;
	private bool m_bIsAdded;
	private ShadowEcho m_currEchoable;
	private GameObject m_tempSelection;

	private void OnEnable()
	{
		Messenger.Listen(typeof(MessageShadowEchoMode), OnEchoMode);
	}

	private void OnDisable()
	{
		Messenger.Remove(typeof(MessageShadowEchoMode), OnEchoMode);
	}

	private void Start()
	{
		m_floorLight = GetComponent<FloorLightPanel>();
		m_floorLightHit = GetComponent<LightHitFromFloor>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!other.isTrigger)
		{
			if (Utility.isObjectInLayer(other.gameObject, Settings.LAYERMASK_WORLD_ONLY))
			{
				// find it's shadow echo script
				ShadowEcho echo = other.GetComponent<ShadowEcho>();
				// Only one echoable is tracked at a time; others entering while one is tracked are
				// ignored.
				if (echo != null && m_currEchoable == null)
				{
					m_currEchoable = echo;
					StartCoroutine(TrackShadowEcho(echo));
				}
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (!other.isTrigger)
		{
			if (Utility.isObjectInLayer(other.gameObject, Settings.LAYERMASK_WORLD_ONLY))
			{
				// find it's shadow echo script
				ShadowEcho echo = other.GetComponent<ShadowEcho>();
				// Only the tracked echoable is released. m_bIsAdded keeps its removal and
				// alt-light decrease from running twice.
				if (echo != null && echo == m_currEchoable)
				{
					// it leaves the mgr's list with the trigger
					if (m_bIsAdded)
					{
						MgrShadowEcho.Instance.RemoveShadowEchoable(echo.gameObject);
						m_bIsAdded = false;
						echo.DecreaseHitByAltLight();
					}
					m_currEchoable = null;
				}
			}
		}
	}

	private void OnEchoMode(Message m)
	{
		MessageShadowEchoMode mEcho = (MessageShadowEchoMode)m;

		m_bIsEchoMode = mEcho.shadowEchoMode;
		if (m_bIsEchoMode)
		{
			// reset temp if it's echo mode
			m_tempSelection = null;
		}
		else
		{
			// if it is added, clean up (because that meant it is in the list)
			if (m_bIsAdded && m_currEchoable.gameObject == m_tempSelection)
			{
				// Clears the existing echoes before this panel spawns its own.
				MgrShadowEcho.Instance.CleanUpEchoes();
				GenerateShadowEcho();
				GenerateOutline();
			}
		}

	}

	private IEnumerator TrackShadowEcho(ShadowEcho echo)
	{
		// Each tracking run starts unregistered.
		m_bIsAdded = false;

		// Ends once OnTriggerExit clears m_currEchoable.
		while (m_currEchoable != null && m_currEchoable == echo)
		{
			#region DO SHADOW ECHO STUFF BELOW
			// if it's visible and hit by the light, and it's echo mode and floor light is on
			if (Utility.IsInCameraView(echo.collider.bounds) && !m_bIsAdded && m_bIsEchoMode && m_floorLight.IsOn())
			{
				// inform mgr that this is hit by light
				MgrShadowEcho.Instance.AddShadowEchoable(echo.gameObject);
				m_bIsAdded = true;
				echo.IncreaseHitByAltLight();
			}
			// if stops being in, remove
			else if (m_bIsAdded)
			{
				// Leaving the camera view alone does not unregister it; only echo mode ending or
				// the light going off does.
				if (!m_bIsEchoMode || !m_floorLight.IsOn())
				{
					MgrShadowEcho.Instance.RemoveShadowEchoable(echo.gameObject);
					m_bIsAdded = false;
					echo.DecreaseHitByAltLight();
				}
			}
			#endregion

			// early check for quicker systems
			if (m_bIsEchoMode && MgrShadowEcho.Instance.CurrentSelection != null)
			{
				m_tempSelection = MgrShadowEcho.Instance.CurrentSelection;
			}

			yield return 0;
		}
	}	

	/// <summary>
	/// Generates the shadow echo.
	/// will create a shadow echo
	/// </summary>
	private void GenerateShadowEcho()
	{
		GameObject shadowGob = (GameObject)Instantiate(m_shadowMeshObj);

		// setup position
		Vector3 lightPos = transform.position;
		// Keeps the prefab's own height and takes only x and z from the panel.
		lightPos.y = shadowGob.transform.position.y;
		shadowGob.transform.position = lightPos;

		// message mgr
		new MessageShadowEchoCreated(m_floorLightHit, m_currEchoable.gameObject, shadowGob);

		// tell mgr to clean up the gobs when echo mode stops
		MgrShadowEcho.Instance.GobShadowMesh.Add(shadowGob);
	}

	/// <summary>
	/// Generates the outline.
	/// </summary>
	private void GenerateOutline()
	{
		// Four edges of a unit square centred on the panel, rotated i * 90 degrees. They are
		// offset 0.5 along +x, -z, -x and +z in turn.
		for (int i = 0; i < 4; ++i)
		{
			GameObject outline = (GameObject)Instantiate(m_outlineObj);
			// place it in the middle of 2 points
			outline.transform.localScale = new Vector3(0.05f, 1f, 1f);
			outline.transform.rotation = Quaternion.AngleAxis(90f * i, Vector3.up);
			switch (i)
			{
			case 0:
				outline.transform.position = transform.position + Vector3.right * 1f * 0.5f;
				break;
			case 1:
				outline.transform.position = transform.position + -Vector3.forward * 1f * 0.5f;
				break;
			case 2:
				outline.transform.position = transform.position + Vector3.left * 1f * 0.5f;
				break;
			case 3:
				outline.transform.position = transform.position + Vector3.forward * 1f * 0.5f;
				break;
			}

			// Lifted 0.05 above the panel.
			outline.transform.position += Vector3.up * 0.05f;
			// The texture tiles 5 times per unit of z scale, so a length of 1 gives 5 repeats.
			outline.renderer.material.mainTextureScale = new Vector2(1f, outline.transform.localScale.z * 5f);
			
			// add to mgr ref list
			MgrShadowEcho.Instance.AddOutlineObject(outline);
		}
	}
}
