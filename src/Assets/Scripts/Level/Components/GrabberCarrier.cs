using UnityEngine;

/// <summary>
/// Carrier for GrabberMain that determines whether there is a carried object inside the carrier.
/// </summary>
[RequireComponent(typeof(Collider))]
public class GrabberCarrier : MonoBehaviour 
{
    #region Inspector Elements
    
    /// <summary>
    /// Minimum range.
    /// </summary>
    [HideInInspector] // just stop showing this field
    public float m_minRange = 0.01f;

    /// <summary>
    /// Layer mask which determines what's under the carrier.
    /// </summary>
    public LayerMask m_mask = Settings.LAYERMASK_WORLD_ONLY;

    /// <summary>
    /// The associated GrabberMain object.
    /// We'll have the grabber turn ready when an object is under the carrier (loaded) and turn non-ready when the carrier is empty.
    /// </summary>
    public GrabberMain m_grabberMain;
    #endregion

    #region Internal Members

    /// <summary>
    /// The obj in the carrier.
    /// </summary>
    GameObject m_carriedObj;

    /// <summary>
    /// The parent of the carried object.
    /// We'll have to clear the parent of something we're loading so that we don't also move everything at the same level
    /// in the hierarchy.
    /// </summary>
    Transform m_carriedObjsParent;

    /// <summary>
    /// Is the grabber carrying an object?
    /// </summary>
    bool m_bIsOccupied;

    #endregion

    /// <summary>
    /// Determine whether whatever entered our trigger collider is on the layer our carrier is interested in.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        // if we aren't already carrying something and we're not already carrying this object and the object is carriable
        if (! m_bIsOccupied && m_carriedObj == null && Utility.isObjectInLayer(other.gameObject, m_mask))
        {
            // utility function to refine our collider-based measurement by checking the distance from object to carrier
            // this probably isn't needed but I'll leave it in there
            if (Vector3.Distance(other.gameObject.transform.position, collider.bounds.center) <= m_minRange)
            {
                // slap the object into the carrier
                other.gameObject.transform.position = collider.bounds.center;
                // Capture happens only when not occupied and empty, and within m_minRange (0.01)
                // of the collider centre; the object is snapped to the exact centre first.
                m_carriedObj = other.gameObject;
                // Kept so ResetParent can put the object back under its old parent after
                // ParentToSelf.
                m_carriedObjsParent = m_carriedObj.transform.parent;
             
                // set our ready status to reflect our new state
                m_grabberMain.SetToReady();
            }
        }
    }

    /// <summary>
    /// Determines when the object under the carrier has gone away so that we can stop showing the grabber as ready
    /// and we can clear our internal tracking of the carried object.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        // don't determine when the carried object has left, because we could be using the grabber to "hold" the carried object, making it
        // temporarily outside of the trigger area
        if (! m_bIsOccupied && Utility.isObjectInLayer(other.gameObject, m_mask) && other.gameObject == m_carriedObj)
        {
            // clear our internal tracking of the carried object
            ClearCarriedObject();

            // stop showing the grabber as ready
            m_grabberMain.SetToNotReady();
        }
    }

    #region Public Methods

    /// <summary>
    /// Are we carrying an object?
    /// </summary>
    public bool IsCarryingObject
    {
        // Reflects only m_carriedObj; the occupied flag is separate and set from outside through
        // SetOccupied.
        get { return m_carriedObj != null; }
    }

    /// <summary>
    /// Clear our internal representation of whatever object is being carried by this carrier.
    /// </summary>
    public void ClearCarriedObject()
    {
        // Leaves the object's transform alone; if it is still parented to the carrier, call
        // ResetParent first, since the saved parent is lost here.
        m_carriedObj = null;
        m_carriedObjsParent = null;
    }

    /// <summary>
    /// Mark whether the grabber is being used to carry an object.
    /// </summary>
    public void SetOccupied(bool bIsOccupied)
    {
        // While occupied, OnTriggerStay captures nothing and OnTriggerExit ignores the carried
        // object leaving.
        m_bIsOccupied = bIsOccupied;
    }

    /// <summary>
    /// Sets whether or not we can interact with the object being carried by the grabber.
    /// </summary>
    public void SetEnableInteractionOnCarriedObject(bool bEnable)
    {
        // With no carried object the call does nothing.
        if (m_carriedObj != null)
        {
            // disable focusing
            FocusGetter fg = m_carriedObj.GetComponentInChildren<FocusGetter>();
            if (fg != null)
            {
                // ignore focuses
                fg.SetEnableFocus(bEnable);
            }

            // get obstacle detectors to make the character slide on or off
            ObstacleDetectorPlus[] allOD = m_carriedObj.GetComponentsInChildren<ObstacleDetectorPlus>();
            foreach (ObstacleDetectorPlus od in allOD)
            {
                // ignore obstacles
                od.collider.enabled = bEnable;
                // Obstacles are cleared on both enable and disable, so each detector starts with
                // no obstacles.
                od.ClearObstacles();
            }
        }
    }

    /// <summary>
    /// Parent the carried object to the carrier.
    /// </summary>
    public void ParentToSelf()
    {
        if (m_carriedObj != null)
        {
            // Parenting to the carrier makes the object follow it as it moves.
            m_carriedObj.transform.parent = transform;
        }
        else
        {
            Debug.LogWarning("GrabberCarrier::ParentToSelf was called but there was no carried object!");
        }
    }

    /// <summary>
    /// Resets our parenting to what it was previously.
    /// </summary>
    public void ResetParent()
    {
        if (m_carriedObj != null)
        {
            // Restores the parent saved at capture, which may be null, putting the object at the
            // scene root.
            m_carriedObj.transform.parent = m_carriedObjsParent;
        }
        else
        {
            Debug.LogWarning("GrabberCarrier::ResetParent was called but there was no carried object!");
        }
    }

    #endregion
}
