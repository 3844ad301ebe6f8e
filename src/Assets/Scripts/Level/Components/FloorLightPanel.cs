using UnityEngine;
using System.Collections;

/// <summary>
/// Fades a panel's alpha along two curves, either cycling on its own or driven by on/off triggers,
/// and can fire events once it ends up on or off.
/// </summary>
public class FloorLightPanel : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// SetPanelAlpha derives the on state from alpha above 0.9, so the intro curve must end above
    /// this and the outro at or below it, or Begin would replay the same curve each cycle.
    /// </summary>
    private const float ON_THRESHOLD = 0.9f;

    #endregion

    #region Inspector Elements

    /// <summary>
    /// If true, the light will automatically and indefinitely alternate between on and off states.
    /// </summary>
    public bool m_autoChange = true;

    /// <summary>
    /// If true, the light will start in the on state.
    /// </summary>
    public bool m_isOnFromStart;

    /// <summary>
    /// Determines how long to delay in seconds before the light will begin alternating between on and off states automatically.
    /// </summary>
    public float m_delayBeforeStart;

    /// <summary>
    /// Delay in seconds to wait before firing light on and light off events if this light is being controlled via a trigger.
    /// </summary>
    public float m_delayBeforeOnLightEventsAreEnabled = 2f;
    
    /// <summary>
    /// If automatic light state changing is enabled, determines how many seconds after the light turns on before it turns off.
    /// </summary>
    public float m_durationOn = 2f;
    
    /// <summary>
    /// If automatic light state changing is enabled, determines how many seconds after the light turns off before it turns on.
    /// </summary>
    public float m_durationOff = 2f;
    
    /// <summary>
    /// Animation curve that determines the speed of the light as it turns on.
    /// </summary>
    public AnimationCurve m_curveIntro;
    
    /// <summary>
    /// Animation curve that determines the speed of the light as it turns off.
    /// </summary>
    public AnimationCurve m_curveOutro;

    /// <summary>
    /// Renderer for the light object (a cube).
    /// </summary>
    public Renderer m_panelRenderer;

    /// <summary>
    /// ID of the trigger that turns this light on manually.
    /// </summary>
    public string m_idTurnOn = "light_on";
    
    /// <summary>
    /// ID of the trigger that turns this light off manually.
    /// </summary>
    public string m_idTurnOff = "light_off";
    
    /// <summary>
    /// ID of the trigger that starts the lights turning on and off if automatic state changing is enabled.
    /// </summary>
    public string m_idStart = "light_start";

    /// <summary>
    /// ID of the trigger that will fire when this light turns on (if it's on manually).
    /// </summary>
    public string m_idOnLightOn = "on_light_on";
    
    /// <summary>
    /// ID of the trigger that will fire when this light turns off (if it's on manually).
    /// </summary>
    public string m_idOnLightOff = "on_light_off";

    #endregion

    #region Internal Members

    /// <summary>
    /// Current state of the light. True is on, false is off.
    /// </summary>
    bool m_bIsOn;

    /// <summary>
    /// Reference to the toggle trigger.
    /// </summary>
    TriggerBase m_triggerBase;

    /// <summary>
    /// Trigger element that represents turning on this light if it's being controlled via a toggle.
    /// </summary>
    TriggerElement m_teOnLightOn;

    /// <summary>
    /// Trigger element that represents turning off this light if it's being controlled via a toggle.
    /// </summary>
    TriggerElement m_teOnLightOff;

    /// <summary>
    /// If false, light on and light off events will not be fired. This is used with m_delayBeforeOnLightEventsAreEnabled.
    /// </summary>
    bool m_bOnLightEventsEnabled;

    /// <summary>
    /// Time at which on-light events are enabled, counted from when the light is enabled.
    /// </summary>
    float m_onLightEventsEnabledTime;

    #endregion


    #region Unity Callbacks

    void Awake()
    {
        // isn't required, might be same object instance
        m_triggerBase = GetComponent<TriggerBase>();

        // setup on/off state manual firing triggers
        if (m_triggerBase != null)
        {
            m_triggerBase.AddFireCallBack(m_idTurnOn, OnTurnOn);
            m_triggerBase.AddFireCallBack(m_idTurnOff, OnTurnOff);
            // The start trigger reuses OnEnable, so it resets the state to m_isOnFromStart and
            // restarts both coroutines.
            m_triggerBase.AddFireCallBack(m_idStart, OnEnable);
        }

        // initialize trigger elements
        m_teOnLightOn = new TriggerElement(m_idOnLightOn);
        // Elements are built once from the ID fields, so changing an ID after Awake alters the
        // empty-ID check in AnimateToCurve but not what is fired.
        m_teOnLightOff = new TriggerElement(m_idOnLightOff);

        // listen for level restore
        Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
    }

    /// <summary>
    /// Undoes the Listen in Awake; the two must stay paired.
    /// </summary>
    void OnDestroy()
    {
        // remove level restore listener
        Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
    }

    /// <summary>
    /// Also run by the start trigger and by OnLevelRestore, not only by Unity.
    /// </summary>
    void OnEnable()
    {
        // initialize to start, and paint it the right color
        m_bIsOn = m_isOnFromStart;
        SetPanelAlpha(m_bIsOn ? 1 : 0);

        // start alternating between on and off states automatically if automatic state changing is enabled
        if (m_autoChange)
        {
            // Clears any earlier Begin so entering again through the start trigger never runs two
            // cycles at once.
            StopAllCoroutines();
            StartCoroutine(Begin());
        }
        
        // by default, don't fire on-light events when the light is turned on or off manually...
        // ...give the player a chance to explore and form their conclusions before firing the events
        m_onLightEventsEnabledTime = Time.time + m_delayBeforeOnLightEventsAreEnabled;
        // With the default 2 s, light events can fire only from 2 s after this point.
        StartCoroutine(WaitBeforeEnablingOnLightEvents());
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns whether this light is currently on.
    /// </summary>
    public bool IsOn()
    {
        return m_bIsOn;
    }

    #endregion

    #region Coroutines

    /// <summary>
    /// Waits a bit before enabling on-light events if this object is controlled manually via a trigger.
    /// </summary>
    IEnumerator WaitBeforeEnablingOnLightEvents()
    {
        // Waits only for the time left until m_onLightEventsEnabledTime, so a wait restarted by
        // OnTurnOn or OnTurnOff still ends at the moment set in OnEnable instead of a full delay
        // later.
        yield return new WaitForSeconds(m_onLightEventsEnabledTime - Time.time);
        m_bOnLightEventsEnabled = true;
    }

    /// <summary>
    /// Handles changing state automatically at m_durationOn and m_durationOff intervals if automatic state changing is enabled.
    /// </summary>
    IEnumerator Begin()
    {
        if (m_delayBeforeStart > 0)
        {
            yield return new WaitForSeconds(m_delayBeforeStart);
        }
        
        // initialize at high value intentionally
        float ctr = float.MaxValue;

        // alternate between on and off states
        while (true)
        {
            // time to turn off
            if (m_bIsOn && ctr >= m_durationOn)
            {
                // On the first pass ctr is still float.MaxValue, so the light changes state right
                // after the start delay, whichever state it is in.
                yield return StartCoroutine(AnimateToCurve(m_curveOutro));
                // ctr restarts after the curve has finished, so the on and off durations count
                // from the end of the animation.
                ctr = 0;
            }
            // time to turn on
            else if (!m_bIsOn && ctr >= m_durationOff)
            {
                yield return StartCoroutine(AnimateToCurve(m_curveIntro));
                ctr = 0;
            }

            yield return 0;
            ctr += Time.deltaTime;
        }
    }

    /// <summary>
    /// Animates the object based on a given animation curve. Used to animate turning on and off.
    /// </summary>
    /// <returns>The to curve.</returns>
    IEnumerator AnimateToCurve(AnimationCurve curve)
    {
        // animate from one end of the curve to the other end
        float ctr = 0;
        // The last key's time sets the length; a curve with no keys would throw here, so both
        // curves need at least one key.
        while (ctr < curve.keys[curve.length - 1].time)
        {
            SetPanelAlpha(curve.Evaluate(ctr));
            yield return 0;
            ctr += Time.deltaTime;
        }

        // on reaching end, set to max value
        SetPanelAlpha(curve.keys[curve.length - 1].value);

        // m_bIsOn here comes from the final alpha, so which event fires depends on where the curve
        // ends, not which curve played. Without a TriggerBase no event fires.
        if (m_triggerBase != null)
        {
            // fire on-light event if the light is on a trigger and the event ID is not empty
            if (m_bIsOn && m_idOnLightOn != string.Empty)
            {
                FireTriggerOnLightEvent(m_teOnLightOn);
            }
            // fire on-light event if the light is off a trigger and the event ID is not empty
            else if (!m_bIsOn && m_idOnLightOff != string.Empty)
            {
                FireTriggerOnLightEvent(m_teOnLightOff);
            }
        }
    }

    #endregion

    #region Painting

    /// <summary>
    /// Applies the alpha value to the light based on light state, which helps to calculate threshold on/off state.
    /// </summary>
    void SetPanelAlpha(float alpha)
    {
        Color newColor = m_panelRenderer.material.color;
        newColor.a = alpha;

        m_panelRenderer.material.color = newColor;

        // Recomputed on every paint, including frames mid-animation, so IsOn flips as the alpha
        // crosses 0.9.
        m_bIsOn = (alpha > ON_THRESHOLD);
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Animate to full alpha on trigger.
    /// </summary>
    void OnTurnOn()
    {
        // Also stops the automatic cycle; after a manual toggle the light stays put until a start
        // trigger, OnEnable or a level restore.
        StopAllCoroutines();
        StartCoroutine(AnimateToCurve(m_curveIntro));

        // a wait before enabling on-light events goes on to its end
        if (!m_bOnLightEventsEnabled)
        {
            // StopAllCoroutines above also ended any pending enable wait, so it is restarted; it
            // still ends at m_onLightEventsEnabledTime.
            StartCoroutine(WaitBeforeEnablingOnLightEvents());
        }
    }

    /// <summary>
    /// Animate to null alpha on trigger.
    /// </summary>
    void OnTurnOff()
    {
        StopAllCoroutines();
        StartCoroutine(AnimateToCurve(m_curveOutro));

        // a wait before enabling on-light events goes on to its end
        if (!m_bOnLightEventsEnabled)
        {
            StartCoroutine(WaitBeforeEnablingOnLightEvents());
        }
    }

    /// <summary>
    /// When level is restored restart the animation and repaint the panel.
    /// </summary>
    void OnLevelRestore(Message m)
    {
        StopAllCoroutines();
        // Events are disabled again, and OnEnable sets a fresh delay counted from the restore.
        m_bOnLightEventsEnabled = false;
        OnEnable();
    }

    /// <summary>
    /// If the on-light and off-light event hasn't already been fired, this fires it.
    /// This is used when this object is controlled manually with a trigger.
    /// </summary>
    /// <param name="te">Te.</param>
    void FireTriggerOnLightEvent(TriggerElement te)
    {
        if (m_bOnLightEventsEnabled)
        {
            m_triggerBase.Fire(te);
        }
    }

    #endregion
}
