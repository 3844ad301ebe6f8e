/*
 * Base for switch animation components. Subclasses override Type and the StartAnim coroutine,
 * which is run by the switch input, and call FireExternal to send their trigger. Reset and
 * SetUnusable switch the sibling ComponentAnimatingTexture on and off.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BhvrSender))]
public class SwitchAnimBase : MonoBehaviour
{
	public float m_preAnimDuration = 0.5f;
	public string m_senderToExternal = "sender";

	#region General Functions
	/// <summary>
	/// SwitchType.Max marks a base instance that no subclass has given a real type.
	/// </summary>
	public virtual SwitchType Type { get { return SwitchType.Max; } }
	public virtual IEnumerator StartAnim( CharacterAnimation charAnim, bool bIsReady ) { yield return 0; }
	public virtual void Reset() { GetComponent<ComponentAnimatingTexture>().enabled = true; }
	public virtual void SetUnusable()
	{
		GetComponent<ComponentAnimatingTexture>().enabled = false;
	}
	#endregion
	#region Utility Functions
	/// <summary>
	/// Fires m_senderToExternal through the TriggerBase on this same GameObject.
	/// </summary>
	protected void FireExternal()
	{
		TriggerBase tb = gameObject.GetComponent<TriggerBase>();
		tb.Fire( new TriggerElement( m_senderToExternal ) );
	}
	#endregion
}
