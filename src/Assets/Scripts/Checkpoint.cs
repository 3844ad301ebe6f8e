/*
 * Tracks checkpoint progress. When the character enters an unlocked checkpoint whose index is past
 * the current one, or still within its branch maximum, it sends a checkpoint-reached message and
 * locks itself, unlocking and locking the linked checkpoints. On Start and on level restore, each
 * checkpoint repeats that locking if the current index has already passed it.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour 
{
    public int m_index;
    public float m_facingAngle;
    public bool m_locked;
    public Checkpoint[ ] m_unlocks;           // Locks self and unlocks other m_unlocks
    public Checkpoint[ ] m_locks;             // Locks other m_locks - don't forget reciprocity
    public Checkpoint m_branchMaximum;        // For use with branching up to maximum index

    void OnEnable()
    {
        Messenger.Listen( typeof( MessageLevelRestore ), OnLevelRestore );
    }

    void OnDisable()
    {
        Messenger.Remove( typeof( MessageLevelRestore ), OnLevelRestore );
    }
	
	void Start() 
    {
        OnLevelRestore( null );
	}

    void OnTriggerEnter( Collider other )
    {
        if( !m_locked && Utility.isObjectInLayer( other.gameObject, ( 1 << LayerMask.NameToLayer( Layers.Character.ToString() ) ) ) )
        {
            // A branch checkpoint fires even at or below the current index, as long as the current
            // index doesn't exceed its maximum's index.
            if( MgrCheckpoint.Instance.CurrCheckPointIndex < m_index 
                || ( m_branchMaximum != null && MgrCheckpoint.Instance.CurrCheckPointIndex <= m_branchMaximum.m_index ) ) 
            {  
                new MessageCheckpointReached( m_index );
				
                Debug.Log( "Saved: Checkpoint " + m_index );

                LockSelfAndProceed();
            }
        }
    }

    void OnLevelRestore( Message m )
    {
        // Index 0 is never locked on restore.
        if( m_index > 0 ) 
        { 
            // Example, current index 3: plain checkpoints 1 to 3 lock, while a branch checkpoint
            // locks only if 3 exceeds its maximum's index.
            if( ( m_branchMaximum == null && m_index <= MgrCheckpoint.Instance.CurrCheckPointIndex ) 
                || ( m_branchMaximum != null && MgrCheckpoint.Instance.CurrCheckPointIndex > m_branchMaximum.m_index ) ) 
                LockSelfAndProceed();
        }
    }

   void LockSelfAndProceed()
    {
        m_locked = true;
        if( m_unlocks.Length > 0 ) {
            foreach( Checkpoint cp in m_unlocks ) {
                cp.m_locked = false;
            }
        }
        if( m_locks.Length > 0 ) {
            foreach( Checkpoint cp in m_locks ) {
                cp.m_locked = true;
            }
        }
    }
}
