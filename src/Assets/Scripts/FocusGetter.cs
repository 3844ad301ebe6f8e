/*
 * Marks an object the character can focus on. While the character is inside the trigger, it
 * measures each frame how far away the object is and at what angle it lies from the character's
 * forward direction. On entry it stores the character's CharacterFocus, adds itself to that list,
 * runs the get-focus callbacks, and starts a tracking coroutine. On exit it runs the lose-focus
 * callbacks, removes itself, and resets all measures, which also ends the coroutine. All measures
 * use the ground plane (x and z only). Whether this getter actually holds focus is decided by the
 * CharacterFocus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class FocusGetter : MonoBehaviour {
    public delegate void CallbackWithCharFocus(CharacterFocus charFocus);

    public Collider m_focusCollider;
    /// <summary>
    /// This is an offset from the trigger collider's bounds centre, turned by this object's
    /// rotation; see FocusPoint.
    /// </summary>
    public Vector3 m_focusPoint;
    /// <summary>
    /// These offsets use the same frame as the focus point. Each tracking step chooses the one
    /// nearest the character.
    /// </summary>
    public List<Vector3> m_interactionPoints = new List<Vector3>();

	private CharacterFocus m_charFocus = null;
	/// <summary>
	/// After Reset this is -1, meaning no point has been chosen yet. ClosestInteractionPoint then
	/// falls back to the bounds centre.
	/// </summary>
	private int m_closestInteractionPtIndex = 0;
    /// <summary>
    /// The values 360 and MaxValue mean "no character". Real angles from Vector2.Angle lie between
    /// 0 and 180.
    /// </summary>
    private float m_angleFromCharForward = 360;
    private float m_distanceFromChar = float.MaxValue;
	private CallbackWithCharFocus m_cbOnGetFocus;
    private CallbackWithCharFocus m_cbOnLoseFocus;
    private bool m_bIsEnabled = true;

	void Start()
	{
		Reset();
	}
	
	void OnTriggerEnter(Collider other)
    {
        // Have to check, because we are currently on the Default layer
        if (other.gameObject.layer == LayerMask.NameToLayer(Settings.LAYERSTR_CHARACTER))
        {
            m_charFocus = other.GetComponent<CharacterFocus>();
            // Need this all time, because could overlap 2 focusgetters
            // Can be claimed anytime, as long as character is closest
            m_charFocus.AddToList(this);

			// Callbacks run before tracking starts, so at this moment the distance and angle still
			// hold their reset values.
			if (m_cbOnGetFocus != null)
            {
				m_cbOnGetFocus(m_charFocus);
            }
            
            // Start Tracking
            StartCoroutine(TrackingUpdate());
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Have to check, because we are currently on the Default layer
        if (other.gameObject.layer == LayerMask.NameToLayer(Settings.LAYERSTR_CHARACTER))
        {
			// If a different character leaves, the stored one is kept and nothing is reset.
			if (m_charFocus == other.GetComponent<CharacterFocus>())
            {
                if (m_cbOnLoseFocus != null)
                {
					m_cbOnLoseFocus(m_charFocus);
                }
				m_charFocus.RemoveFromList(this);
                // Reset clears m_charFocus, which ends the TrackingUpdate loop on its next pass.
                Reset();
            }			
        }
    }

	public float AngleFromCharacter
    {
        get { return m_angleFromCharForward; }
    }
	
	public float DistanceFromCharacter
    {
        get { return m_distanceFromChar; }
    }
	
	public Collider FocusCollider
	{
        get { return m_focusCollider; }
    }

	public Vector3 FocusPoint
    {
        // Example: a bounds centre of (0,1,0), a rotation of 90 degrees about y, and an offset of
        // (0,0,1) give (1,1,0).
        get { return collider.bounds.center + transform.rotation * m_focusPoint; }
    }
    
	public bool IsEnabled
	{
        get { return m_bIsEnabled; }
    }

    // There are some cases (ie. Seesaw + getter) where it can't be determined
    // which of two overlapping objects is closest to the character, so ask the character
    public bool HasFocus()
    {
        // Returns false while disabled, while no character is inside, or while the character has
        // no current focus.
        if (!m_bIsEnabled || m_charFocus == null || m_charFocus.GetCurrentFocus() == null)
        {
            return false;
        }

         return m_charFocus.GetCurrentFocus() == this;
    }

	public void AddCallbackOnGetFocus(CallbackWithCharFocus cb)
    {
        // Callbacks accumulate, so adding the same one twice makes it run twice.
        m_cbOnGetFocus += cb;
    }
    
    public void AddCallbackOnLoseFocus(CallbackWithCharFocus cb)
	{
        m_cbOnLoseFocus += cb;
    }
		
	public Vector3 ClosestInteractionPoint()
	{
        // The index is -1 until a tracking frame has found a point, and it stays there while the
        // list is empty.
        if (m_closestInteractionPtIndex >= 0 && m_closestInteractionPtIndex < m_interactionPoints.Count)
        {
            return collider.bounds.center + transform.rotation * m_interactionPoints[m_closestInteractionPtIndex];
        }
        else
        {   
            Debug.LogWarning("Could not get closest interaction point for " + (transform.parent != null ? transform.parent : transform).name);
            return collider.bounds.center;
        }
    }

    public void SetEnableFocus(bool bIsEnabled)
    {
        m_bIsEnabled = bIsEnabled;
    }
    
    private void Reset()
    {
        m_charFocus = null;
		m_closestInteractionPtIndex = -1;
        m_distanceFromChar = float.MaxValue;
        m_angleFromCharForward = 360;
    }

	private IEnumerator TrackingUpdate()
	{
		// Runs once per frame for as long as a character is stored.
		while (m_charFocus != null)
		{
            Vector2 charPt = ToVec2(m_charFocus.transform.position);

            // Calc closest interaction pt to character
            float closestDist = float.MaxValue;
            // With no interaction points, closestDist stays at float.MaxValue and the index keeps
            // its previous value.
            for (int iIt = 0; iIt < m_interactionPoints.Count; iIt++)
            {
                Vector2 testPt = ToVec2(collider.bounds.center + transform.rotation * m_interactionPoints[iIt]);
                float distFromChar = Vector2.Distance(charPt, testPt);
                if (distFromChar < closestDist)
                {
					m_closestInteractionPtIndex = iIt;
                    closestDist = distFromChar;
                }
            }

            m_distanceFromChar = closestDist;
            
            // Calc angle & dist of focus pt from character
            Vector2 direction = ToVec2(FocusPoint) - charPt;
            Vector2 charForward = ToVec2(m_charFocus.transform.forward);
            // The angle runs from 0 to 180 whichever side the point is on. A value of 0 means
            // straight ahead.
            m_angleFromCharForward = Vector2.Angle(charForward, direction);

            yield return 0;
        }
    }

    private Vector2 ToVec2(Vector3 vec3)
    {
        // Drops the height: (x, y, z) becomes (x, z).
        return new Vector2(vec3.x, vec3.z);
    }
}
