/*
 * Moves the object along an iTweenPath, tracking its place as a normalized path position from 0 to
 * 1. Lock-on records whether the character stands in front of or behind the object's forward axis;
 * the first direction key then selects push or pull and is remembered. Move advances the position
 * each physics step, puts the object on the path, drags the character along at a fixed distance,
 * and ends on release, a changed key, an obstacle or a path end.
 */
using UnityEngine;
using System.Collections;

public class PushableOnPath : PushableBase
{
	private const float LOOK_AHEAD_AMOUNT = .001f;
    /// <summary>
    /// Half-angle in degrees of the cones used both for the front/back side and for accepting a
    /// direction key.
    /// </summary>
    private const float INTERACT_MAX_ANGLE = 45f;

	public iTweenPath m_path;
	/// <summary>
	/// Path fraction per second: at 0.1 an unpenalized move spans the whole path in 10 seconds.
	/// </summary>
	public float m_pushSpeed = .1f;
	public float m_detectorRadius = .475f;
	/// <summary>
	/// World distance the detector leads the object while pushing, turned into a path fraction by
	/// dividing by m_pathLength.
	/// </summary>
	public float m_collDetOffsetPush = .75f;
	public float m_collDetOffsetPull = 1f;

	[HideInInspector]
	public float m_currPointOnPath;

    private ObstacleDetectorPlus m_obstDetector;
	private bool m_bInteractFromBack = false;
	private Vector3 m_firstPressedDirection;

	private Vector3[] m_pathNodeArray;
	private float m_pathLength;

	public TriggerElement m_triggerStartPush = new TriggerElement("push_startPush");
	public TriggerElement m_triggerStartPull = new TriggerElement("push_startPull");
	public TriggerElement m_triggerLoop = new TriggerElement("push_loop");
	public TriggerElement m_triggerStop = new TriggerElement("push_stop");
	public TriggerElement m_triggerBlocked = new TriggerElement("push_blocked");

	#region Implementation

	/// <summary>
	/// The sphere's center is raised by its radius so its bottom sits at the object's pivot height;
	/// m_detectorRadius is read only here.
	/// </summary>
	void Awake()
	{
		// Create collision detector obj
		GameObject obj = new GameObject("Collision Detector");
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;

		// Add collider to detector obj
		SphereCollider col = obj.AddComponent<SphereCollider>();
		col.isTrigger = true;
		col.radius = m_detectorRadius;
		Vector3 colliderDistFromPivot = col.center;
		colliderDistFromPivot.y = col.radius;
		col.center = colliderDistFromPivot;

		// Add detector script to detector obj
		m_obstDetector = obj.AddComponent<ObstacleDetectorPlus>();
		m_obstDetector.m_layer = Settings.LAYERMASK_PATHBLOCKER | Settings.LAYERMASK_OBJECTBLOCKER_ONLY;

		// Set detector obj layer to Ignore Raycast to disable damage but still detect the layer
		obj.layer = LayerMask.NameToLayer("Ignore Raycast");
	}

	protected override void Start()
	{
		base.Start();
		m_pathNodeArray = m_path.nodes.ToArray();
		m_pathLength = iTween.PathLength(m_pathNodeArray);
	}

	protected override void ResetDetectorPosition()
	{
		Vector3 localPos = m_obstDetector.transform.localPosition;
		localPos.x = localPos.z = 0;
		m_obstDetector.transform.localPosition = localPos;
	}

	protected override IEnumerator LockOn(CharacterMove charMove, Vector3 targetPos)
	{
		// Player is about to interact
		m_state = State.LockingOn;

		charMove.GetComponent<CharacterAnimation>().AnimatePushable(this);

		// The character counts as in front if within 45 degrees of forward from the object, behind
		// if within 45 degrees of backward; otherwise only a warning is logged and
		// m_bInteractFromBack keeps its previous value.
		Vector3 charPos = charMove.transform.position;

		// Determine player position related to pushable object, interact from front or back 
        if (Vector3.Angle(charPos - this.transform.position, this.transform.forward) <= INTERACT_MAX_ANGLE)
		{
            m_bInteractFromBack = false;
		}
        // Determine player position related to pushable object, interact from front or back 
        else if (Vector3.Angle(charPos - this.transform.position, -this.transform.forward) <= INTERACT_MAX_ANGLE)
		{
			m_bInteractFromBack = true;
        }
        else
        {
            Debug.LogWarning("[PushableOnPath] Lockon fail");
        }

		// Lockon player
		yield return StartCoroutine(charMove.LockOn(targetPos, m_focusGetter.FocusPoint, true, false));

		if (charMove.GetLockOnTimeOutFlagAndReset() || !MgrInput.Instance.GetInput(InputKey.Interact))
		{
			m_state = State.Idle;
			charMove.movable = true;
		}
		else
		{
			m_state = State.Ready;
		}
	}

	protected override void DetermineStateFromDirection(Vector3 keyDirection)
	{
		// Moving away from the character pushes and toward it pulls, refused at the path end it
		// would leave: from the front, pressing backward pushes only when the position is above 0.
		// A key matching neither case leaves the state unchanged.
		if ((m_bInteractFromBack && m_currPointOnPath < 1 && Vector3.Angle(keyDirection, this.transform.forward) <= INTERACT_MAX_ANGLE) 
			|| (!m_bInteractFromBack && m_currPointOnPath > 0 && Vector3.Angle(keyDirection, -this.transform.forward) <= INTERACT_MAX_ANGLE))
		{
			// Starting direction determines push or pull
			m_firstPressedDirection = keyDirection;

			m_state = State.Pushing;
		}
		else if ((m_bInteractFromBack && m_currPointOnPath > 0 && Vector3.Angle(keyDirection, -this.transform.forward) <= INTERACT_MAX_ANGLE) 
			|| (!m_bInteractFromBack && m_currPointOnPath < 1 && Vector3.Angle(keyDirection, this.transform.forward) <= INTERACT_MAX_ANGLE))
		{
			// Starting direction determines push or pull
			m_firstPressedDirection = keyDirection;

			m_state = State.Pulling;
		}
	}

	protected override IEnumerator Move(Transform charTransform)
	{
		// Force a wait so that moved detector can detect any wall next to it properly.
		rigidbody.position += Vector3.zero;
		// The detector was just moved, so one physics step passes before its count is read; any
		// obstacle turns the move into the matching stuck state.
		yield return new WaitForFixedUpdate();

        if (m_obstDetector.ObstacleCount > 0)
        {
            if (m_state == State.Pulling)
                m_state = State.PullStuck;
            else if (m_state == State.Pushing)
                m_state = State.PushStuck;

			yield break;
        }

        // Fire trigger
		if (m_state == State.Pulling)
			m_triggerBase.Fire(m_triggerStartPull);
		else if (m_state == State.Pushing)
			m_triggerBase.Fire(m_triggerStartPush);

		m_triggerBase.Fire(m_triggerLoop);

		CharacterLightHandler charLH = charTransform.GetComponent<CharacterLightHandler>();
		CharacterMove charMove = charTransform.GetComponent<CharacterMove>();
		float charOffsetDist = Vector3.Distance(charTransform.position, this.transform.position);

		// +1 when interacting from the back, where pushing raises the path position; -1 from the
		// front.
		int direction = 1;
		if (!m_bInteractFromBack)
			direction = -1;

		// Continues only while Interact is held, the exact first key combination is still pressed
		// and nothing is detected; adding or dropping a key ends the move.
		while (MgrInput.Instance.GetInput(InputKey.Interact) 
			&& m_firstPressedDirection == GetDirectionFromKey()
			&& m_obstDetector.ObstacleCount == 0)
		{
			// Update movements
			PutOnPath(m_pathNodeArray);
			charTransform.forward = this.transform.forward * direction;
			charTransform.rigidbody.position = rigidbody.position - this.transform.forward * charOffsetDist * direction;
			charMove.OverrideDirectionToFace(this.transform.forward * direction);

			// Update detector position
			if (m_state == State.Pushing)
			{
				// The detector leads the object along the path: from the back, a 0.75 offset on a
				// 15-unit path adds 0.05 to the position.
				float detectorPosPoint = m_currPointOnPath;
				if (m_bInteractFromBack)
				{
					detectorPosPoint = m_currPointOnPath + (m_collDetOffsetPush / m_pathLength);
				}
				else
				{
					detectorPosPoint = m_currPointOnPath - (m_collDetOffsetPush / m_pathLength);
					detectorPosPoint = Mathf.Clamp01(detectorPosPoint);
				}

				iTween.PutOnPath(m_obstDetector.gameObject, m_pathNodeArray, detectorPosPoint);
			}
			else if (m_state == State.Pulling)
			{
				// While pulling, the detector sits on the character to catch what it backs into.
				m_obstDetector.transform.position = charTransform.position;
			}

			// Let obstacle detector unit have a chance to update its own status
			yield return new WaitForFixedUpdate();

			float currDeltaTime = Time.deltaTime;
			if (charLH.IsHurtByLight)
				currDeltaTime *= Settings.MOVE_SCALE_DOWN_PENALTY;

			if (m_state == State.Pushing)
			{
				// From the front direction is -1, so with a 0.02 step and speed 0.1 pushing lowers
				// the position by 0.002 per step and pulling raises it.
				m_currPointOnPath += currDeltaTime * m_pushSpeed * direction;
			}
			else if (m_state == State.Pulling)
			{
				m_currPointOnPath -= currDeltaTime * m_pushSpeed * direction;
			}
			
			m_currPointOnPath = Mathf.Clamp(m_currPointOnPath, 0, 1);
			// Reaching either end stops the move even with input still held.
			if (m_currPointOnPath == 0 || m_currPointOnPath == 1)
				break;
		}

		// Fire trigger
		m_triggerBase.Fire(m_triggerStop);
		m_state = State.Ready;
	}

	public void PutOnPath(Vector3[] pathNodeArray)
	{
		iTween.PutOnPath(transform, pathNodeArray, m_currPointOnPath);
		
		// Better way for iTween to determine forward using better lookRotation
		Vector3 pointLookAhead = iTween.PointOnPath(pathNodeArray, m_currPointOnPath + LOOK_AHEAD_AMOUNT);
		transform.forward = pointLookAhead - transform.position;
	}

	public override void Interrupt()
	{
		base.Interrupt();
		m_triggerBase.Fire(m_triggerStop);
	}

	#endregion
}
