/*
 * Logs the name of every collider entering this trigger; when it is one of the two assigned
 * crates, a coroutine waits 1.5 seconds and then resets that crate's local rotation to identity,
 * logging the rotation before and after.
 */
using UnityEngine;
using System.Collections;

public class Level16RotationHack : MonoBehaviour {

	public GameObject crateOne;
	public GameObject crateTwo;

	void OnTriggerEnter(Collider other){
		Debug.Log(other.gameObject.name);
		if((other.gameObject.GetInstanceID() == crateOne.GetInstanceID()) || (other.gameObject.GetInstanceID() == crateTwo.GetInstanceID()))
		{
			StartCoroutine(RotateTheThing(other.gameObject));
		}
	}

	IEnumerator RotateTheThing(GameObject obj){
		yield return new  WaitForSeconds(1.5f);
		Debug.Log(obj.transform.localRotation);
		obj.transform.localRotation = Quaternion.identity;

		Debug.Log (obj.transform.localRotation);
	}
}
