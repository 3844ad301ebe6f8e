/*
 * Shows a pickup display when its trigger fires. Start instantiates the display prefab with its
 * renderers hidden. On fire, the display waits one frame, reveals those renderers, calls
 * Show(true) and hides the in-world item. In loop mode (per MgrSave), Awake instead destroys the
 * audio, the BhvrAudio components, the child renderer's object and this component.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TriggerBase))]
public class BhvrShowPickup : MonoBehaviour
{
    public string m_id = "showPickup";

    public GameObject m_itemDisplayPrefab;
    public GameObject m_itemInWorld;
    private DisplayItemPickup m_itemDisplay;

    private TriggerBase m_trigger;

    private Renderer[] m_renderer;

    // Use this for initialization
    void Awake()
    {
        if (MgrSave.IsInLoopMode())
        {
            Destroy(audio);
            foreach (BhvrAudio b in GetComponents<BhvrAudio>())
            {
                Destroy(b);
            }
            Destroy(GetComponentInChildren<Renderer>().gameObject);
            Destroy(this);
            return;
        }
    }

    void Start()
    {
        m_trigger = GetComponent<TriggerBase>();
        m_trigger.AddFireCallBack(m_id, ShowPickup);

        // The display is hidden by disabling its renderers rather than deactivating its object,
        // and stays that way until the trigger fires.
        m_itemDisplay = (Instantiate(m_itemDisplayPrefab) as GameObject).GetComponent<DisplayItemPickup>();

        m_renderer = m_itemDisplay.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in m_renderer)
            r.enabled = false;
    }

    private void ShowPickup()
    {
        StartCoroutine(DoShowPickup());
    }

    private IEnumerator DoShowPickup()
    {
        // Waiting one frame moves the reveal to the frame after the trigger fired.
        yield return 0;

        // The null check skips renderers destroyed since Start.
        foreach (Renderer r in m_renderer)
            if (r)
                r.enabled = true;

        m_itemDisplay.Show(true);

        m_itemInWorld.gameObject.SetActive(false);
    }
}
