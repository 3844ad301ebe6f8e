using UnityEngine;

/// <summary>
/// Destroying this removes only this component; its GameObject and other components remain.
/// </summary>
public class CameraDebugLineDraw : MonoBehaviour 
{
	// Destroy the script
	void Awake()
	{
		Destroy( this );
	}
}
