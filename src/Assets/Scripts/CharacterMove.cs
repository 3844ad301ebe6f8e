/*
 * Drives a character on the horizontal plane each physics step. Held direction inputs are summed
 * into a direction, diagonals are bent around nearby walls, the root snaps to face that direction
 * while the visible model turns toward it gradually, and the rigidbody moves unless a short
 * linecast finds an obstacle. Movement is gated by one movable flag that messages, the movable
 * property and the LockOn coroutine all write. After a death or level-end message that flag stays
 * off until a level-restore message. LockOn takes over to walk to a point and face a target, and
 * it relies on FixedUpdate to finish the turn.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof( CharacterFocus ) )]
[RequireComponent( typeof( SphereCollider ) )]
public class CharacterMove : MonoBehaviour
{
    /// <summary>
    /// Units per second. ResetMoveSpeed and level restore return to this value, and
    /// ScaleMoveSpeedFromDefault multiplies it.
    /// </summary>
    public float m_defaultMoveSpeed = 2.0f;
    /// <summary>
    /// Degrees per second the model may turn toward m_directionToFace.
    /// </summary>
    public float m_turnSpeed = 10;
    /// <summary>
    /// Clearance beyond the sphere radius that obstacle linecasts probe: with a radius of 0.5 the
    /// probe reaches 0.65 ahead.
    /// </summary>
    public float m_minGapBetweenObstacles = 0.15f;
    /// <summary>
    /// Every position write in FixedUpdate forces y to this height.
    /// </summary>
    public float m_fixedY;
    /// <summary>
    /// Visible model whose rotation eases toward m_directionToFace while the root transform snaps.
    /// </summary>
    public Transform m_model;
	
    /// <summary>
    /// Target facing: FixedUpdate turns m_model toward it, and OverrideDirectionToFace can replace
    /// it.
    /// </summary>
    Quaternion m_directionToFace;
    float m_moveSpeed;
    bool m_bIsMoving;
    bool m_bIsTurning;
    bool m_bMovable = true;
    bool m_bIgnoreObstacles;
    bool m_bLockOnTimedOut;
    /// <summary>
    /// Set by death and level-end messages; it blocks re-enabling movement until OnLevelRestore
    /// clears it.
    /// </summary>
    bool m_bHasEnded;
    SphereCollider m_sphereCollider;
	
    /// <summary>
    /// Degrees: once the model is within this of the target it snaps there and turning ends.
    /// </summary>
    const float MAX_ROTATION_THRESHOLD = 2.0f;
    /// <summary>
    /// Seconds of fixed steps LockOn may spend walking before it gives up.
    /// </summary>
    const float LOCKON_DURATION_MAX = 1.0f;

    /// <summary>
    /// Valid only after Start has cached the collider.
    /// </summary>
    public float ColliderRadius
    {
        get 
		{
			return m_sphereCollider.radius;
		}
    }

    public float CurrMoveSpeed
    {
        get
		{
			return m_moveSpeed;
		}
    }

    public bool IsMoving
    {
        get
		{
			return m_bIsMoving;
		}
    }

    public bool IsTurning
    {
        get
		{
			return m_bIsTurning;
		}
    }

    public bool IsIgnoringObstacles
    {
        get
		{
			return m_bIgnoreObstacles;
		}
    }

    public bool movable
    {
        get
		{
			return m_bMovable;
		}

        // Setting true after an end message is refused and logged, so movement stays off until a
        // level restore.
        set
        {
            m_bMovable = value;

            if ( m_bHasEnded && value )
            {
                Debug.LogWarning( "[CharacterMove] Another script tried to enable movement after death/level end!" );
                m_bMovable = false;
            }
        }
    }
	
    /// <summary>
    /// Each Listen must be paired with the Remove in OnDisable that uses the same handler.
    /// </summary>
    void OnEnable()
    {
        Messenger.Listen( typeof( MessageCharacterDies ),    OnEnd );
        Messenger.Listen( typeof( MessageLevelEnd ),         OnEnd );
        Messenger.Listen( typeof( MessageLevelRestore ),     OnLevelRestore );
        Messenger.Listen( typeof( MessageShadowEchoMode ),   OnShadowEcho );
    }
	
    void OnDisable()
    {
        Messenger.Remove( typeof( MessageCharacterDies ),    OnEnd );
        Messenger.Remove( typeof( MessageLevelEnd ),         OnEnd );
        Messenger.Remove( typeof( MessageLevelRestore ),     OnLevelRestore );
        Messenger.Remove( typeof( MessageShadowEchoMode ),   OnShadowEcho );
    }
	
    // Use this for initialization
    void Start ()
    {
        m_moveSpeed = m_defaultMoveSpeed;
        m_directionToFace = transform.rotation;
        // ColliderRadius and both obstacle probes depend on this cached collider.
        m_sphereCollider = GetComponent<SphereCollider>();
    }

    void FixedUpdate()
    {
        if( Time.timeScale == 0f )
        {
            return;
        }
		
        // Update where our model is facing
        if( m_model.rotation != m_directionToFace )
        {
            Quaternion currentFacingDirection = m_model.rotation;
			
            // The turn is capped at m_turnSpeed degrees per second. It runs even while movement is
            // disabled, and LockOn depends on that to finish its turn.
            currentFacingDirection = Quaternion.RotateTowards( currentFacingDirection, m_directionToFace, m_turnSpeed * Time.deltaTime );

            m_model.rotation = currentFacingDirection;
			
            if( Quaternion.Angle( m_directionToFace, m_model.rotation ) < MAX_ROTATION_THRESHOLD )
            {
                m_model.rotation = m_directionToFace;
                m_bIsTurning = false;
            }
            else
            {
                m_bIsTurning = true;
            }
        }
        // m_bIsMoving is recomputed every step while movable, so StopDead and OnShadowEcho only
        // have a lasting effect while movement is off.
        if( m_bMovable )
        {
            m_bIsMoving = false;
            // A key counts only when GetInput reports it and GetInputDown does not. Opposite keys
            // cancel, so Up plus Down gives zero and the character neither moves nor turns.
            Vector3 movementDirection = Vector3.zero;
			
            // Add up all the movement inputs for the character
            if( MgrInput.Instance.GetInput( InputKey.Up ) && !MgrInput.Instance.GetInputDown( InputKey.Up ) )
            {
                movementDirection += Vector3.forward;
            }
            if( MgrInput.Instance.GetInput( InputKey.Down ) && !MgrInput.Instance.GetInputDown( InputKey.Down ) )
            {
                movementDirection -= Vector3.forward;
            }
            if( MgrInput.Instance.GetInput( InputKey.Left ) && !MgrInput.Instance.GetInputDown( InputKey.Left ) )
            {
                movementDirection -= Vector3.right;
            }
            if( MgrInput.Instance.GetInput( InputKey.Right ) && !MgrInput.Instance.GetInputDown( InputKey.Right ) )
            {
                movementDirection += Vector3.right;
            }

            // if diagonal motion and there are obstacles nearby
            if( !m_bIgnoreObstacles && movementDirection.x != 0 && movementDirection.z != 0 )
            {
                // Runs only with both axes pressed; the result may be one axis, a slide along a
                // wall, or zero.
                movementDirection = CorrectDiagonalMovement( movementDirection );
            }

            // Update where we would like to face
            if( movementDirection != Vector3.zero )
            {
                // Atan gives the yaw from +z, and dividing by z = 0 yields ±infinity and so ±90
                // degrees. For z < 0 it adds 180: x = 1, z = -1 gives -45 + 180 = 135 degrees.
                float angle = Mathf.Rad2Deg * Mathf.Atan( movementDirection.x / movementDirection.z );
                if( movementDirection.z < 0 )
                {
                    angle += 180;
                }
                m_directionToFace = Quaternion.AngleAxis( angle, Vector3.up );
                // The root snaps to the new facing while the model's world rotation is saved and
                // reapplied, so the visible turn still comes from RotateTowards.
                if( m_directionToFace != transform.rotation )
                {
                    Quaternion savedRotation = m_model.rotation;                
                    transform.rotation = m_directionToFace;             
                    m_model.rotation = savedRotation;
                }
            }
            // Update our position

            if( movementDirection != Vector3.zero && (m_bIgnoreObstacles || !CheckForObstacleInDirection( movementDirection )) )
            {
                Vector3 newPosition = rigidbody.position;
                // Example: at the default speed 2 with a 0.02 s step, the character moves 0.04
                // units per step.
                Vector3 delta = movementDirection.normalized * m_moveSpeed * Time.deltaTime;
                newPosition += delta;
                newPosition.y = m_fixedY;
                rigidbody.position = newPosition;

                m_bIsMoving = true;
            }
        }
    }

    public void ScaleMoveSpeedFromDefault( float scale ) 
    {
        // Scales from the default rather than the current speed, so calls don't compound: 0.5
        // gives 1.0 however often it is applied.
        m_moveSpeed = m_defaultMoveSpeed * scale;
    }

    public void ResetMoveSpeed()
    {
        m_moveSpeed = m_defaultMoveSpeed;
    }

    public void SetNoClip( bool bEnableNoClip ) 
    {
        // No-clip disables the collider and skips both the diagonal correction and the forward
        // obstacle probe.
        m_bIgnoreObstacles = bEnableNoClip;
        collider.enabled = !m_bIgnoreObstacles;
    }

    public void StopDead()
    {
        m_bIsMoving = false;
    }

    public void OverrideDirectionToFace( Vector3 direction )
    {
        // A zero vector has no rotation, so the previous facing is kept.
        if( direction == Vector3.zero )
        {
            return;
        }
        m_directionToFace = Quaternion.LookRotation( direction );
    }

    public bool GetLockOnTimeOutFlagAndReset()
    {
        // Read-and-clear: only the first caller after a LockOn timeout sees true.
        bool result = m_bLockOnTimedOut;
        m_bLockOnTimedOut = false;
        return result;
    }

    /// <summary>
    /// Probes each axis of a diagonal separately from the collider centre, reaching radius plus
    /// gap. If both axes are blocked it returns zero. If one is blocked it either drops that axis
    /// or slides along the wall. If neither is blocked it returns the input unchanged.
    /// </summary>
    private Vector3 CorrectDiagonalMovement( Vector3 diagonalDirection )
    {
        // Raycast for obstructions in the X and Z axes separately
        Vector3 origin = this.collider.bounds.center;
        Vector3 xAxis = (new Vector3( diagonalDirection.x, 0f, 0f)).normalized;
        Vector3 zAxis = (new Vector3( 0f, 0f, diagonalDirection.z)).normalized;
        Vector3 targetX = origin + xAxis * (m_sphereCollider.radius + m_minGapBetweenObstacles);
        Vector3 targetZ = origin + zAxis * (m_sphereCollider.radius + m_minGapBetweenObstacles);

        RaycastHit hitX;
        RaycastHit hitZ;

        bool bHitX = false;
        bool bHitZ = false;

        // Only the Environment and Pushable layers block, and a trigger hit doesn't count.
        if( Physics.Linecast( origin, targetX, out hitX, (1<<( int )Layers.Environment | 1<<( int )Layers.Pushable)) && !hitX.collider.isTrigger )
        {
            Debug.DrawLine( origin, hitX.point, Color.red );
            bHitX = true;
        }
        else
        {
            Debug.DrawLine( origin, targetX, Color.green );
        }

        if( Physics.Linecast( origin, targetZ, out hitZ, (1<<( int )Layers.Environment | 1<<( int )Layers.Pushable)) && !hitZ.collider.isTrigger )
        {
            Debug.DrawLine( origin, hitZ.point, Color.red );
            bHitZ = true;
        }
        else
        {
            Debug.DrawLine( origin, targetZ, Color.green );
        }

        // Correct movement
        if( bHitX && bHitZ ) // hit in corner => don't move
        {
            diagonalDirection = Vector3.zero;
        }
        else if( bHitX && !bHitZ )
        {
            // Unity's Vector3 == allows a tiny tolerance, so a wall met square-on leaves only the
            // free axis.
            if( xAxis.normalized == -hitX.normal.normalized ) // direct hit => don't move
            {
                diagonalDirection = zAxis;
            }
            else
            {
                Vector3 slide = Math3D.ProjectVectorOnPlane( hitX.normal, xAxis );
                diagonalDirection = slide.normalized;
                // Flips a slide that points more than 90 degrees from the free axis, so it never
                // runs against the pressed input on that axis.
                if( Vector3.Angle( diagonalDirection, zAxis ) > 90.0f )
                {
                    diagonalDirection = -diagonalDirection;
                }
            }
        }
        else if( !bHitX && bHitZ )
        {
            // Mirror of the x case with the axes swapped.
            if( zAxis.normalized == -hitZ.normal.normalized ) // direct hit => don't move
            {
                diagonalDirection = xAxis;
            }
            else
            {
                Vector3 slide = Math3D.ProjectVectorOnPlane( hitZ.normal, zAxis );
                diagonalDirection = slide.normalized;
                if( Vector3.Angle( diagonalDirection, xAxis ) > 90.0f )
                {
                    diagonalDirection = -diagonalDirection;
                }
            }
        }

        // Draw movement
        Debug.DrawLine( origin, origin + diagonalDirection, Color.cyan );

        return diagonalDirection;
    }

    bool CheckForObstacleInDirection( Vector3 direction )
    {
        return CheckForObstacleInDirection( this.collider.bounds.center, direction );
    }

    bool CheckForObstacleInDirection( Vector3 origin, Vector3 direction )
    {
        // Normalizing first makes the probe length radius plus gap, whatever the input's
        // magnitude.
        direction.Normalize();
        RaycastHit hit;
        Vector3 target = origin + direction * (m_sphereCollider.radius + m_minGapBetweenObstacles);
        
        if (Physics.Linecast (origin, target, out hit, (1<<(int)Layers.Environment | 1<<(int)Layers.Pushable)) && !hit.collider.isTrigger) 
        {
            Debug.DrawLine( origin, hit.point, Color.red );
            return true;
        }
        Debug.DrawLine( origin, target, Color.green );
        return false;
    }

    void OnEnd( Message msg )
    {
        // Shared by the death and level-end messages.
        m_bHasEnded = true;
        m_bMovable = false;
        m_bIsMoving = false;
        m_bIsTurning = false;
    }

    void OnLevelRestore( Message m )
    {
        m_moveSpeed = m_defaultMoveSpeed;
        // Facing resets to the root's current rotation, and the end latch clears so movement can
        // be enabled again.
        m_directionToFace = transform.rotation;
        m_bHasEnded = false;
        m_bMovable = true;
        m_bIsMoving = false;
        m_bIsTurning = false;
    }

    void OnShadowEcho( Message msg )
    {
        MessageShadowEchoMode shadowEchoMessage = (MessageShadowEchoMode)msg;
        // Only entering shadow echo mode clears the flag; leaving it changes nothing here.
        if( shadowEchoMessage.shadowEchoMode )
        {
            m_bIsMoving = false;
        }
    }

    /// <summary>
    /// Coroutine that walks the rigidbody to targetWalkToPos while facing targetGobPos, then waits
    /// until the model has turned. Movement stays off throughout. On cancel or timeout movable
    /// becomes !m_bHasEnded; on success it is re-enabled only if bEnableMoveOnEnd is set and no end
    /// message has arrived.
    /// </summary>
    public IEnumerator LockOn( Vector3 targetWalkToPos, Vector3 targetGobPos, bool bAllowCancelling, bool bEnableMoveOnEnd )
    {
        StopDead();
        m_bMovable = false;

        Vector3 currPosition = rigidbody.position;
        // Both targets take the current height, so distance and facing are measured on the
        // horizontal plane.
        targetWalkToPos.y = targetGobPos.y = currPosition.y;

        float timer = 0.0f;

        while( Vector3.Distance( rigidbody.position, targetWalkToPos ) > 0.05f ) // walk closer
        {
            // With cancelling allowed, releasing Interact aborts the walk.
            if( bAllowCancelling && !MgrInput.Instance.GetInput( InputKey.Interact ) )
            {
                m_bMovable = !m_bHasEnded;
                yield break;
            }

            // The timer adds one fixed step per pass, so with 0.02 s steps the walk aborts after
            // about 51 passes.
            if( timer > LOCKON_DURATION_MAX ) 
            {
                m_bMovable = !m_bHasEnded;
                m_bLockOnTimedOut = true;
                Debug.LogWarning( "CharacterMove::LockOn is taking longer than necessary." );
                yield break;
            }

            rigidbody.position = Vector3.MoveTowards( rigidbody.position, targetWalkToPos, CurrMoveSpeed * Time.deltaTime );
            OverrideDirectionToFace( targetGobPos - rigidbody.position );

            yield return new WaitForFixedUpdate();

            timer += Time.fixedDeltaTime;
        }
        // MoveTowards never overshoots; this snaps across the remaining gap of up to 0.05.
        rigidbody.position = targetWalkToPos;

        Vector3 finalForward = targetGobPos - targetWalkToPos;
        OverrideDirectionToFace( finalForward );

        if( m_model.rotation != m_directionToFace ) // not facing target
        {
            // Sets the flag itself so the wait loop runs before FixedUpdate's first turning step;
            // FixedUpdate clears it within 2 degrees.
            m_bIsTurning = true;

            while( IsTurning )
            {
                yield return 0;
            }
        }

        // Aligns the root and the model exactly to the walk-to-target line.
        transform.forward = finalForward;
        m_model.forward = finalForward;

        if( bEnableMoveOnEnd && !m_bHasEnded ) 
        {
            m_bMovable = true;
        }
    }
}
