using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class PushableOnGrid : PushableBase
{
	public AnimationCurve m_motionCurve;
	protected ObstacleDetectorPlus m_obstDetectorFront;
	protected ObstacleDetectorPlus m_obstDetectorBack;

	protected const float DETECTOR_HEIGHT = 1f;
	protected const float DETECTOR_DEPTH = 0.8f;
	protected const float DETECTOR_SIDE_CUTOFF = 0.1f;
	protected const float DETECTOR_SPHERE_RADIUS = 0.35f;
    protected const float HALF_DETECTOR_DEPTH = 0.4f;
	protected const float DETECTOR_PULLING_BACK_OFFSET = 0.75f;

	public TriggerElement m_triggerStartPush = new TriggerElement("push_startPush");
	public TriggerElement m_triggerStartPull = new TriggerElement("push_startPull");
	public TriggerElement m_triggerLoop = new TriggerElement("push_loop");
	public TriggerElement m_triggerStop = new TriggerElement("push_stop");
	public TriggerElement m_triggerBlocked = new TriggerElement("push_blocked");

	public float TimePerGrid
	{
		// The time of the curve's last key is the duration of one cell, so the curve needs at
		// least one key.
		get { return m_motionCurve[m_motionCurve.length - 1].time; }
	}

	void Awake()
	{
        // The rotation is cleared while the detectors are built because collider.bounds is
        // world-aligned. It is restored at the end.
        Quaternion restoreRot = transform.rotation;
        transform.rotation = Quaternion.identity;

		// Create box collision detector obj for front
		GameObject objFront = new GameObject("Collision Detector (Front)");
		objFront.transform.parent = transform;
		objFront.transform.localPosition = Vector3.zero;
		objFront.transform.localRotation = Quaternion.identity;

		// Add collider to detector obj
		BoxCollider collFront = objFront.AddComponent<BoxCollider>();
		collFront.isTrigger = true;
		// The box footprint is the block's footprint minus 0.1 on x and z, for example 0.9 by 0.9
		// for a 1 by 1 block. It is DETECTOR_HEIGHT tall.
		collFront.size = new Vector3(collider.bounds.size.x - DETECTOR_SIDE_CUTOFF, DETECTOR_HEIGHT, collider.bounds.size.z - DETECTOR_SIDE_CUTOFF);

		Vector3 colliderDistFromPivot = collider.bounds.center - transform.position;
        // Keeps the bounds offset in x and z. The centre sits at half height, so the box spans
        // from the pivot up to DETECTOR_HEIGHT.
        colliderDistFromPivot.y = DETECTOR_HEIGHT / 2f;
        collFront.center = colliderDistFromPivot;

		// Add detector script to detector obj
		m_obstDetectorFront = objFront.AddComponent<ObstacleDetectorPlus>();
		// The front detector sees path and object blockers; the back one, set below, sees path
		// blockers only.
		m_obstDetectorFront.m_layer = Settings.LAYERMASK_PATHBLOCKER | Settings.LAYERMASK_OBJECTBLOCKER_ONLY;

		// Set detector obj layer to Ignore Raycast to disable damage but still detect the layer
		objFront.layer = LayerMask.NameToLayer("Ignore Raycast");

		// Create box collision detector obj for back
		GameObject objBack = new GameObject("Collision Detector (Back)");
		objBack.transform.parent = transform;
		objBack.transform.localPosition = Vector3.zero;
		objBack.transform.localRotation = Quaternion.identity;

		// Add collider to detector obj
		SphereCollider collBack = objBack.AddComponent<SphereCollider>();
		collBack.isTrigger = true;
		collBack.radius = DETECTOR_SPHERE_RADIUS;
        
		colliderDistFromPivot = collider.bounds.center - transform.position;
		colliderDistFromPivot.y = DETECTOR_SPHERE_RADIUS;
		collBack.center = colliderDistFromPivot;

		// Add detector script to detector obj
		m_obstDetectorBack = objBack.AddComponent<ObstacleDetectorPlus>();
		m_obstDetectorBack.m_layer = Settings.LAYERMASK_PATHBLOCKER;

		// Set detector obj layer to Ignore Raycast to disable damage but still detect the layer
		objBack.layer = LayerMask.NameToLayer("Ignore Raycast");

        transform.rotation = restoreRot;
	}

	protected override void ResetDetectorPosition()
	{
		Vector3 localPos = m_obstDetectorFront.transform.localPosition;
		// Only x and z go back to the pivot; the height offsets live in the collider centres.
		localPos.x = localPos.z = 0;
		m_obstDetectorFront.transform.localPosition = localPos;
		m_obstDetectorBack.transform.localPosition = localPos;
    }

	protected override void DetermineStateFromDirection(Vector3 keyDirection)
	{
		// m_targetGrid is set even for a sideways key, which returns below without changing state.
		m_targetGrid = m_currGrid + keyDirection;

		Vector3 detectorPos = m_targetGrid;

		// Determine which behaviour view, pushing or pulling
		if (Vector3.Dot(keyDirection, m_forward) == 0)
			return;

		// Move front detector
		if (keyDirection == m_forward)
		{
			m_state = State.Pushing;

			// Move back to its y axis
			detectorPos.y = m_obstDetectorFront.transform.position.y;
			// The front detector moves onto the target cell in x and z and keeps its height.
			m_obstDetectorFront.transform.position = detectorPos;
			
			// Move back detector to its center
			detectorPos = Vector3.zero;
			detectorPos.y = m_obstDetectorBack.transform.localPosition.y;
			m_obstDetectorBack.transform.localPosition = detectorPos;
		}
		else if (keyDirection == -m_forward)
		{
			m_state = State.Pulling;

			// Move back to its y axis
			detectorPos.y = m_obstDetectorFront.transform.position.y;
			m_obstDetectorFront.transform.position = detectorPos;

			// Move back detector
			// Offset to avoid detecting point blank wall after moving back behind the block
			detectorPos += keyDirection * DETECTOR_PULLING_BACK_OFFSET;
			detectorPos.y = m_obstDetectorBack.transform.position.y;
			m_obstDetectorBack.transform.position = detectorPos;
        }
	}

	protected override IEnumerator Move(Transform charTransform)
	{
		CharacterMove charMove = charTransform.GetComponent<CharacterMove>();

		// Disable movement to prevent player drifting
		charMove.StopDead();
		charMove.movable = false;

		// Let it sit for a frame so that moved detector can detect any wall next to it properly.
		rigidbody.position += Vector3.zero;
		yield return new WaitForFixedUpdate();
		charMove.StopDead();
		charMove.movable = false;

		// Move only if nothing is detected
		if (m_obstDetectorFront.ObstacleCount == 0 && m_obstDetectorBack.ObstacleCount == 0)
		{
			// The player keeps this offset from the block, so it moves with it for the whole move.
			Vector3 charOffset = charTransform.rigidbody.position - rigidbody.position;
			Vector3 startPos = rigidbody.position;
			Vector3 endPos = m_targetGrid;

			// When the block starts on a grid point, direction is one cell long, so curve values
			// are in cells.
			Vector3 direction = endPos - startPos;

			// Start forward acceleration
			int accelStage = 0;
			float timer = 0;
			float dist = m_motionCurve.Evaluate(timer);

			float maxTime = TimePerGrid;
			float maxDist = m_motionCurve.Evaluate(maxTime);

			// Fire trigger
            if (m_state == State.Pulling)
                m_triggerBase.Fire(m_triggerStartPull);
            else if (m_state == State.Pushing)
                m_triggerBase.Fire(m_triggerStartPush);

			yield return 0;

			CharacterLightHandler charLH = charTransform.GetComponent<CharacterLightHandler>();
			while (true)
			{
				charMove.StopDead();
				charMove.movable = false;

				// The block and the player are placed directly each step, not by physics.
				rigidbody.position = startPos + direction * dist;
				charTransform.rigidbody.position = rigidbody.position + charOffset;

				// If audio stop, fire loop sound again
				if (!audio.isPlaying)
					m_triggerBase.Fire(m_triggerLoop);

				// Keeps m_currGrid on the cell the block is in now.
				m_currGrid = Utility.GetRoundedGridPos(transform.position);

				// Let obstacle detector unit have a chance to update its own status
				yield return new WaitForFixedUpdate();

				// The light penalty scales the timer, so the curve is played more slowly.
				float currDeltaTime = Time.deltaTime;
				if (charLH.IsHurtByLight)
					currDeltaTime *= Settings.MOVE_SCALE_DOWN_PENALTY;

				timer += currDeltaTime;

				if (timer < maxTime)
				{
					dist = m_motionCurve.Evaluate(timer);
				}
				else
				{
					// Past the curve's end, dist keeps growing by the curve's last-step gain.
					// Example: if the final step added 0.05, each further frame adds 0.05.
					dist += maxDist - m_motionCurve.Evaluate(maxTime - currDeltaTime);
				}

				// Checked when dist reaches one whole cell past accelStage. The move goes on one
				// more cell only if Interact is held, the key matches direction, and both
				// detectors are clear. Otherwise it stops.
				if (accelStage == Mathf.FloorToInt(dist) - 1)
				{
					if(MgrInput.Instance.GetInput(InputKey.Interact) && m_obstDetectorFront.ObstacleCount == 0 && m_obstDetectorBack.ObstacleCount == 0)
					{
						Vector3 keyDirection = GetDirectionFromKey();
						if (keyDirection == direction)
						{
							accelStage += 1;
							continue;
						}
					}

					break;
				}
			}

            // Fire trigger
			m_triggerBase.Fire(m_triggerStop);

			// Set position on grid again
			rigidbody.position = Utility.GetRoundedGridPos(rigidbody.position);
			// Snapping drops any overshoot past the whole cell; the player follows with the same
			// offset.
			charTransform.rigidbody.position = rigidbody.position + charOffset;
		}
		else
		{
			// Pulling is stuck if either detector is blocked. Pushing is stuck only on the front
			// one; with only the back one blocked, the state goes to Ready.
			if (m_state == State.Pulling)
			{
				if (m_obstDetectorBack.ObstacleCount > 0 || m_obstDetectorFront.ObstacleCount > 0)
                {
					m_state = State.PullStuck;
					yield break;
                }
			}

            if (m_state == State.Pushing && m_obstDetectorFront.ObstacleCount > 0)
            {
                m_state = State.PushStuck;
                yield break;
            }
		}

		m_state = State.Ready;
	}

	public override void Interrupt()
	{
		base.Interrupt();
		// The stop trigger fires here too, so the stop cue plays when a move is cut short.
		m_triggerBase.Fire(m_triggerStop);
	}
}
