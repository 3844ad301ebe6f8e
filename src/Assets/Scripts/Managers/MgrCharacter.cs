/*
 * An eagerly created singleton holding the active character GameObject. It is null until
 * AssignCharacter is called and again after ClearCharacter.
 */
using UnityEngine;

public sealed class MgrCharacter {
	
	private static readonly MgrCharacter instance;
	
	GameObject m_character;
	MgrCharacter()
	{
		Awake();
	}
	static MgrCharacter()
	{
		instance = new MgrCharacter();	
	}
	
	public static MgrCharacter Instance {
		get { 
			return instance;
		}
	}
	
	private void Awake() {
	}
	
	public void AssignCharacter(GameObject character) {
		m_character = character;
	}
	
	public GameObject activeCharacter {
		get { return m_character; }
	}
	
	public void ClearCharacter() {
		m_character = null;
	}
	
}
