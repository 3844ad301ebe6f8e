/*
 * Shows a pop-up panel with a press-to-continue prompt while the game is frozen. Awake attaches
 * the controller or keyboard prompt as a child, and Start records the target scale. Show sends the
 * freeze message and springs the scale up from zero through iTween, which passes each tweened
 * value to OnUpdate. In press-to-hide mode the tween's completion calls Hide, whose coroutine
 * waits for GUI_Accept before shrinking the panel back to zero; FinishHide then sends the unfreeze
 * message.
 */
using UnityEngine;
using System.Collections;

public class DisplayItemPickup : MonoBehaviour 
{
    public float m_easeInDuration = 1f;
    public float m_easeOutDuration = 0.5f;

    bool m_bAllowPressToHide;
    Vector3 m_endScale;

    void Awake()
    {
        string resPath = "Exclusive ";
        // The prompt prefab is chosen once, from the input mode MgrInput reports when Awake runs.
        if (MgrInput.Instance.IsUsingController)
            resPath += "Standalone/Press To Continue Xbox";
        else
            resPath += "Standalone/Press To Continue Keyboard";
        GameObject res = Resources.Load<GameObject>(resPath);

        GameObject press = Instantiate(res) as GameObject;
        press.name = res.name;
        // Parenting the prompt makes it scale in and out with the panel.
        press.transform.parent = transform;
    }

    // Use this for initialization
    void Start()
    {
        // Keeps the authored x and z scale but forces y to 1; if Show runs before Start,
        // m_endScale is still zero and the panel never grows.
        m_endScale = new Vector3(transform.localScale.x, 1, transform.localScale.z);
        transform.position = MgrGUI.Instance.transform.position;
    }

    public void Show(bool bAllowPressToHide)
    {
        m_bAllowPressToHide = bAllowPressToHide;

        // Zero scale hides the panel until the first tween update arrives.
        transform.localScale = Vector3.zero;

        new MessageGameFreeze();

        Hashtable tweenParams = new Hashtable();
        tweenParams.Add("from", Vector3.zero);
        tweenParams.Add("to", m_endScale);
        tweenParams.Add("time", m_easeInDuration);
        tweenParams.Add("onupdate", "OnUpdate");
        tweenParams.Add("easetype", iTween.EaseType.spring);
        // Ignoring time scale keeps the tween running even when Time.timeScale is zero.
        tweenParams.Add("ignoretimescale", true);
        // Only press-to-hide mode closes itself; otherwise a caller must invoke Hide.
        if (bAllowPressToHide)
            tweenParams.Add("oncomplete", "Hide");
        iTween.ValueTo(gameObject, tweenParams);
    }

    public void Hide()
    {
        StartCoroutine(HideUpdate());
    }

    IEnumerator HideUpdate()
    {
        // Without press-to-hide the shrink starts at once.
        if (m_bAllowPressToHide)
        {
            while (!MgrInput.Instance.GetInputDown(InputKey.GUI_Accept))
                yield return 0;
        }

        Hashtable tweenParams = new Hashtable();
        tweenParams.Clear();
        tweenParams.Add("from", m_endScale);
        tweenParams.Add("to", Vector3.zero);
        tweenParams.Add("time", m_easeOutDuration);
        tweenParams.Add("onupdate", "OnUpdate");
        tweenParams.Add("ignoretimescale", true);
        // The unfreeze waits until the panel has fully shrunk.
        tweenParams.Add("oncomplete", "FinishHide");
        iTween.ValueTo(gameObject, tweenParams);
    }

    void FinishHide()
    {
        new MessageGameUnfreeze();
    }

    void OnUpdate(Vector3 scale)
    {
        transform.localScale = scale;
    }
}
