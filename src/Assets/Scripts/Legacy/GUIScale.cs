/*
 * Rescales an object's local x and z against their Awake values so the GUI keeps its proportions
 * when the GUI camera's aspect differs from Settings.DEFAULT_ASPECT_RATIO. It rescales on enable
 * and again after each MessageRefreshGUI.
 */
using UnityEngine;
using System.Collections;

public class GUIScale : MonoBehaviour {
	
	private Vector2 m_original;
	
	private void Awake () {
		m_original.x = transform.localScale.x;
		m_original.y = transform.localScale.z;
	}
	
	private void OnEnable () {
		UpdateScale();
		Messenger.Listen(typeof(MessageRefreshGUI), OnRefreshGUI);
	}
	
	private void OnDisable () {
		Messenger.Remove(typeof(MessageRefreshGUI), OnRefreshGUI);
	}
	
	private void OnRefreshGUI (Message m) {
		StartCoroutine(WaitBeforeUpdateScale());
	}
	
	private IEnumerator WaitBeforeUpdateScale () {
		// Waits for two frame ends so the camera aspect it reads reflects the resolution change
		// behind the message.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		UpdateScale();
	}
	
	public void UpdateScale () {
		// Fix scale
		Camera cam = MgrGUI.Instance.GetComponentInChildren<Camera>();
		// Rounded to three decimals only for the equality test; the scale factor uses the
		// unrounded aspect.
		float aspect = (float)System.Math.Round(cam.aspect, 3);
		
		Vector3 scale = transform.localScale;
		if (aspect == Settings.DEFAULT_ASPECT_RATIO) {
			scale.x = m_original.x;
			scale.z = m_original.y;
		}
		else if (aspect < Settings.DEFAULT_ASPECT_RATIO) {
			scale.x = m_original.x*cam.aspect/Settings.DEFAULT_ASPECT_RATIO;
			scale.z = m_original.y*cam.aspect/Settings.DEFAULT_ASPECT_RATIO;
		} 
		else {
			scale.x = m_original.x*Settings.DEFAULT_ASPECT_RATIO/cam.aspect;
			scale.z = m_original.y*Settings.DEFAULT_ASPECT_RATIO/cam.aspect;
		}
		transform.localScale = scale;
	}
}
