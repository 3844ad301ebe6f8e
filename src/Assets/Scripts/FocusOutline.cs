/*
 * Shows the outline objects while the character stands in this trigger and the FocusGetter on the
 * same object has focus, and hides them otherwise. Outlines start hidden. The check repeats on
 * every OnTriggerStay, so a focus change shows up while the character stays inside. Leaving the
 * trigger always hides them.
 */
using UnityEngine;

[RequireComponent(typeof(FocusGetter))]
public class FocusOutline : MonoBehaviour
{
    public GameObject[] m_outlines;
    private FocusGetter m_getter;

    void Start()
    {
        m_getter = GetComponent<FocusGetter>();

        foreach (GameObject o in m_outlines)
        {
            o.SetActive(false);           
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Have to check, because we are currently on the Default layer
        if (other.gameObject.layer == LayerMask.NameToLayer(Settings.LAYERSTR_CHARACTER))
        {
            // The CharacterFocus decides focus, so overlapping getters never both show outlines.
            if (m_getter.HasFocus())
            {
                foreach (GameObject o in m_outlines)
                {
                    o.SetActive(true);
                }
            }
            else
            {
                foreach (GameObject o in m_outlines)
                {
                    o.SetActive(false);
                }                
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Have to check, because we are currently on the Default layer
        if (other.gameObject.layer == LayerMask.NameToLayer(Settings.LAYERSTR_CHARACTER))
        {
            foreach (GameObject o in m_outlines)
            {
                o.SetActive(false);
            }       
        }
    }
}
