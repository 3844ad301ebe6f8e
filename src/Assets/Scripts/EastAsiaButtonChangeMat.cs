/*
 * Removes this component as soon as it wakes. Its own code never reads the material field.
 */
using UnityEngine;

public class EastAsiaButtonChangeMat : MonoBehaviour 
{
    public Material m_matToChange;

	void Awake() 
    {
        Destroy(this);
	}
}
