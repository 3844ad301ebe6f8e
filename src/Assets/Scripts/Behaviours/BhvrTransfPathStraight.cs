using UnityEngine;

/// <summary>
/// Moves the game object along the given path of straight lines
/// Once triggered, it moves along the path to the next node
/// </summary>
public class BhvrTransfPathStraight : MonoBehaviour
{
	public string		m_pathName;
	
	public string		m_id = "aniMovePathStraight";
	public float 		m_speed = 1f;
	public float 		m_delay;
	public bool 		m_orientToDirection;
	public iTween.EaseType m_easeType = iTween.EaseType.linear;
	public iTween.LoopType m_loopType;
	public TriggerData	m_triggerOnComplete;
	
	private TriggerBase	m_trigger;
	private Vector3[]	m_path;
	private Vector3[]	m_reversePath;
	private float[]		m_timePercentage;
	private int				m_pathIndex = 0;
	private bool			m_bIsReverse = false;
	private bool			m_bIsMoving = false;
	
	void Start()
	{
		m_trigger = this.GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id,Move);
		
		m_path = iTweenPath.GetPath(m_pathName);
		
		m_reversePath = iTweenPath.GetPath(m_pathName);
		System.Array.Reverse( m_reversePath );
		
		// Places the object on node 0 and points the index at node 1.
		Reset();
	}
	
	public void Move()
	{
		// Fires are ignored while a segment is still moving.
		if( m_bIsMoving == false )
		{
			Debug.DrawLine( this.gameObject.transform.position, m_path[m_pathIndex], Color.red, 1f );
			
			// Moves in real time, unaffected by timeScale.
			iTween.MoveTo( this.gameObject, iTween.Hash(
						    "name",     			m_id, 
						    "delay", 				m_delay,
						    "position", 			m_bIsReverse ? m_reversePath[m_pathIndex]:m_path[m_pathIndex], 
						    "speed",    			m_speed,
						    "orienttopath",			m_orientToDirection,
							"movetopath",			false,
						    "easetype", 			m_easeType,
						    "ignoretimescale",	true,
						    "oncomplete",			"OnNodeComplete",
						    "oncompleteparams", 	m_id
						    ) );
			
			m_bIsMoving = true;
		}
	}
	
	public void Reset()
	{
		m_pathIndex = 0;
		m_bIsReverse = false;
		m_bIsMoving = false;
		
		// Move the character to the first node
		this.gameObject.transform.position = m_path[m_pathIndex];
		m_pathIndex++;
	}
	
	void OnNodeComplete(string id)
	{
		if( id != m_id )
			return;
		
		m_pathIndex++;
		m_bIsMoving = false;
		
		// Move the character to the next node on the path
		if( m_pathIndex >= m_path.Length )
		{
			m_pathIndex = 0;
			
			switch( m_loopType )
			{
			case iTween.LoopType.loop:
				// Loop option: move it back to the beginning
				this.gameObject.transform.position = m_path[m_pathIndex];
				m_pathIndex++;
				Move();
				break;
				
			case iTween.LoopType.pingPong:
				// Ping-pong option: reverse the order
				m_bIsReverse = !m_bIsReverse;
				// In reverse, node 0 of m_reversePath is the last node of m_path, so the move
				// heads back along the path.
				this.gameObject.transform.position = m_bIsReverse ? m_reversePath[m_pathIndex] : m_path[m_pathIndex];
				m_pathIndex++;
				Move();
				break;
				
				
			case iTween.LoopType.none:
			default:
				// None option: set it back at the first node and stop - this is the default option
				this.gameObject.transform.position = m_path[m_pathIndex];
				m_pathIndex++;
				if(m_triggerOnComplete.IsEmpty() == false)
				{
					m_trigger.Fire(m_triggerOnComplete);
				}
				break;
			}
		}
		else
		{
			Move();
		}
	}
}
