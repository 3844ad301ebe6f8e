/*
 * Registers this object as the character with MgrCharacter and records its starting pose. On death
 * the rigidbody turns kinematic; on level restore it turns dynamic again, is lifted 1000 units,
 * and after 0.25 s is placed at the current checkpoint or the recorded start. A checkpoint index
 * above 0 selects that checkpoint's position and facing angle, otherwise the start pose is used.
 */
using UnityEngine;
using System.Collections;

public class CharacterInit : MonoBehaviour
{
	private Vector3 m_startPos;
	private Quaternion m_startRotation;
	
	void Awake()
	{
		MgrCharacter.Instance.AssignCharacter(gameObject);
		
		m_startPos = transform.position;
		m_startRotation = transform.rotation;
	}
	
	void OnEnable()
	{
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
		Messenger.Listen(typeof(MessageCharacterDies), OnDeath);
	}
	
	void OnDisable()
	{
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
		Messenger.Remove(typeof(MessageCharacterDies), OnDeath);
	}
	
	void OnLevelRestore(Message m)
	{		
		rigidbody.isKinematic = false;
		// The lift moves the body away from its death spot while WaitAndSpawn's 0.25 s wait runs.
		rigidbody.MovePosition(rigidbody.position + Vector3.up * 1000f);

		if (MgrCheckpoint.Instance.CurrCheckPointIndex > 0)
		{
			Checkpoint currCheckPoint = MgrCheckpoint.Instance.GetCurrentCheckpoint();
			Debug.Log("Checkpoint location " + currCheckPoint.transform.position);
			StartCoroutine(WaitAndSpawn(currCheckPoint.transform.position, currCheckPoint.m_facingAngle));
		}
		else
		{
			StartCoroutine(WaitAndSpawn(m_startPos, m_startRotation.eulerAngles.y));
		}
	}
	
	void OnDeath(Message m)
	{
		rigidbody.isKinematic = true;
	}
	
	IEnumerator WaitAndSpawn(Vector3 pos, float angle)
	{
		yield return new WaitForSeconds(0.25f);
		
		SpawnAtCheckpoint(pos, angle);
	}
	
	public void SpawnAtCheckpoint(Vector3 pos, float angle)
	{
		Debug.Log("new position:: " + pos);
		// Both rigidbody and transform positions are set so the physics body and the transform
		// agree at once.
		rigidbody.position = pos;
		transform.position = pos;
		Debug.Log("new position after move:: " + transform.position);

		transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);

		CharacterMove charMove = MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove>();
		// Facing is taken from the manager's active character, so CharacterMove targets the new
		// forward direction.
		charMove.OverrideDirectionToFace(charMove.transform.forward);
	}
}
