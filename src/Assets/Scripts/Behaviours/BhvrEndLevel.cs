using UnityEngine;

/// <summary>
/// Ends the level on fire: fades out, then loads either the next level or a named one.
/// </summary>
[RequireComponent (typeof(TriggerBase))]
public class BhvrEndLevel : MonoBehaviour
{
	#region Serialized Public
	// Id to listen to
	public string 			m_id = "endlevel";
	// Name of level to go to (Optional)
	public string			m_levelName = string.Empty;
	// Whether loaded level is to use loadingscreen or not
	public bool				m_useLoadingScreen = true;
	#endregion
	
	#region Private
	// Reference to trigger base
	private TriggerBase 		m_trigger;
	#endregion
	
	#region Private Functions
	// Use this for initialization
	void Start ()
	{
		m_trigger = gameObject.GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id, SendEndLevelMsg);
	}
	
	// Send Message to start fadeout effect
	protected virtual void SendEndLevelMsg()
	{
		new MessageLevelEnd(true);
		// Loading waits for the fadeout's callback so the level changes only after the fade.
		new MessageStartFadeout(LoadLevel);
	}
	
	// Callback after fading, to load new level
	private void LoadLevel()
	{
		MgrLevel.Instance.SetJustCompleted();
		// An empty name means continue to the next level in order.
		if( m_levelName == string.Empty )
		{
			MgrLevel.Instance.NextLevel();
		}
		else
		{
			MgrLevel.Instance.IsFirstLoad = true;
			if (m_useLoadingScreen)
			{
				MgrLevel.Instance.LoadLevel(m_levelName);
			}
			else
			{
				MgrLevel.Instance.LoadLevelNoLoadingScreen(m_levelName);
			}
		}
	}
	#endregion
}
