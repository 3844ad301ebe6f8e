/*
 * Holds four arrow transforms and four show flags, but destroys itself in Awake, so none of it
 * stays on the object once play begins.
 */
using UnityEngine;

public class HelperLoadPoint : MonoBehaviour
{
	public Transform m_arrow0 = null;
	public Transform m_arrow90 = null;
	public Transform m_arrow180 = null;
	public Transform m_arrow270 = null;
	public bool m_bShowArrowL = true;
	public bool m_bShowArrowU = true;
	public bool m_bShowArrowR = true;
	public bool m_bShowArrowD = true;

	void Awake()
	{
		Destroy(this);
	}
}
