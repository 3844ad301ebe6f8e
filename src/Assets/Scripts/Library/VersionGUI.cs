using UnityEngine;

public class VersionGUI : MonoBehaviour 
{
	public TextAsset m_versionFile;
	
	// Use this for initialization
	void Start () 
	{
		if (!guiText) 
		{
			Debug.Log ("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		// The text stays on the GUIText after this component destroys itself.
		guiText.text = m_versionFile.text;

		// This Class is purely for versioning
		Object.Destroy(this);
	}
}
