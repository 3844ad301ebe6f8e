/*
 * Maps each InputKey to one Unity KeyCode and answers held, released and pressed queries through
 * Unity's Input class. AssignKey overwrites any earlier mapping for the same key. A key with no
 * mapping reports false from all three queries, and all three are virtual.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputScheme
{
	protected Dictionary<InputKey, KeyCode> m_keys = new Dictionary<InputKey, KeyCode>();
#region public methods
	public void AssignKey( InputKey key, KeyCode code )
	{
		if( m_keys.ContainsKey( key ) )
		{
			m_keys[key] = code;
		}
		else
		{
			m_keys.Add(key, code);
		}
	}
	public virtual bool IsKey( InputKey key )
	{

		if( !m_keys.ContainsKey( key ) ) return false;
		return Input.GetKey( m_keys[ key ] );
	}
	public virtual bool IsKeyUp( InputKey key )
	{
		if( !m_keys.ContainsKey( key ) ) return false;
		return Input.GetKeyUp( m_keys[ key ] );
	}
	public virtual bool IsKeyDown( InputKey key )
	{
		if( !m_keys.ContainsKey( key ) ) return false;
		return Input.GetKeyDown( m_keys[ key ] );
	}
#endregion
}
