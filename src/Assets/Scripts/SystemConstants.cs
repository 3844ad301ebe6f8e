/*
 * Shared delegate types. CbParamBool carries the ready flag to the callbacks of a switch input.
 */
using UnityEngine;

public class SystemConstants
{
	#region Delegates
	public delegate void CbNoParam();
	public delegate void CbParamBool( bool b );
	#endregion
}
