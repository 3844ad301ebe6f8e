using UnityEngine;
using System.Collections;
/// <summary>
/// ConveyorMain implementation for conveyors (continuous) that use toggles to signal start and stop.
/// </summary>
[RequireComponent(typeof(TriggerBase))]
public class ConveyorMainToggleMove : ConveyorMainBase
{
    /// <summary>
    /// Audio controller for the conveyor.
    /// </summary>
    public ConveyorAudioToggleMove m_audio;

    /// <summary>
    /// Reference to the conveyor action that this conveyor uses.
    /// </summary>
    ConveyorActionToggleMove m_caToggleMove;

    /// <summary>
    /// Tigger ID for starting the conveyor.
    /// </summary>
    public string m_triggerStartID = "start";

    /// <summary>
    /// Trigger ID for stopping the conveyor.
    /// </summary>
    public string m_triggerStopID = "stop";
    
    /// <summary>
    /// Use this for initialization.
    /// </summary>
    protected override void Start()
    {
        // call the base class Start() function
        base.Start();
        
        // add callbacks for start and stop
        m_triggerBase.AddFireCallBack(m_triggerStartID, OnStart);
        // Both handlers sit on one TriggerBase and are told apart only by trigger ID, so
        // m_triggerStartID and m_triggerStopID need different values.
        m_triggerBase.AddFireCallBack(m_triggerStopID, OnStop);

        // get reference to the action; cast it because we want to access methods specific to ToggleMove conveyors
        m_caToggleMove = (ConveyorActionToggleMove)m_conveyorAction;
    }

    /// <summary>
    /// Override callback that is invoked when the conveyor starts to leave the level.
    /// </summary>
    protected override void OnUnload()
    {
        // if the conveyor is not on-path, we allow it to start unloading as usual
        if (! m_caToggleMove.IsOnPath)
        {
            // call the base method
            base.OnUnload();
        }
    }

    /// <summary>
    /// Callback that is invoked when we hit "start" on the conveyor.
    /// </summary>
    void OnStart()
    {
        // the conveyor is idle and nothing is loaded, so signal that it's not ready
        if (! m_caToggleMove.IsOnPath && m_loadInPoint.GetLoadedObject() == null)
        {
            // Idle with nothing loaded: report not-ready through the trigger instead of firing the
            // action, and start no WaitForEnd.
            m_triggerBase.Fire(new TriggerElement(m_triggerNotReadyID));
            m_audio.PlayNotReady();
        }
        else
        {
            // if the conveyor is not currently on-path, we do the normal conveyor stuff
            if (! m_caToggleMove.IsOnPath)
            {
                // start waiting for the conveyor to come to full stop
                StartCoroutine(WaitForEnd());
            }

            // cause the conveyor to start accelerating
            m_conveyorAction.FireAction();

            // start playing the conveyor's audio
            m_audio.StartPlay();
        }
    }

    /// <summary>
    /// Callback that is invoked when we hit "stop" on the conveyor.
    /// </summary>
    void OnStop()
    {
        // only stop if the conveyor is currently on path
        if (m_caToggleMove.IsOnPath)
        {
            // decelerate the conveyor
            m_caToggleMove.Decelerate();
            
            // stop playing the conveyor's audio
            m_audio.StopPlay();
        }
    }
    
    /// <summary>
    /// Coroutine to wait until the conveyor comes to a full stop.
    /// </summary>
    /// <returns>The end.</returns>
    private IEnumerator WaitForEnd()
    {
        // wait
        yield return 0;
        
        // wait for the conveyor to stop decelerating
        while (m_caToggleMove.IsOnPath)
        {
            // WaitForEnd is started before FireAction in OnStart, and its first frame goes to the
            // yield above this loop, so IsOnPath is first read a frame after the action fired.
            // Audio stop and the indicator tween then run only once IsOnPath turns false.
            yield return 0;
        }
        
        // stop playing the conveyor's audio
        m_audio.StopPlay();
        
        // do the unloading stuff normally
        m_indicator.StartTweenToNotReady();
    }
}
