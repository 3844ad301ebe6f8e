using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// A trigger can be a single trigger point (necessarily followed by other triggers)
// or it can be an array of triggers all clumped together that occur simultaneously
public class TriggerBase : MonoBehaviour
{
    // Called when a trigger message is fired off since Unity Bitches At Me if you call
    // a function via a string and it doesn't exist.
    public delegate void OnFireCallback();
    public delegate void OnFireWithTriggererCallback(GameObject triggerer);

    // This is how we know if something is hooked into this component
    private Dictionary<string, OnFireCallback> m_fireCallBackDict = new Dictionary<string, OnFireCallback>();
    private Dictionary<string, OnFireWithTriggererCallback> m_fireWithTrigCallBackDict = new Dictionary<string, OnFireWithTriggererCallback>();

    private Dictionary<string, TriggerData> m_triggerDataDict = new Dictionary<string, TriggerData>();

    void OnEnable()
    {
        // Listens only while enabled, so a disabled trigger is not reset on level restore.
        Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
    }
    
    void OnDisable()
    {
        Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
    }

    void OnLevelRestore(Message m)
    {
        // Stops the coroutines first so none of them advance or complete data after the reset.
        // Stopped runs never clear their running flags, which is why Reset clears them.
        StopAll();
        foreach (KeyValuePair<string, TriggerData> kv in m_triggerDataDict) {
            kv.Value.Reset();
        }
    }

    public void AddFireCallBack(string key, OnFireCallback cbFire) {
        // Callbacks added under the same key are combined and all run, in the order they were
        // added.
        if (m_fireCallBackDict.ContainsKey(key)) {
            m_fireCallBackDict[key] += cbFire;
        } else {
            m_fireCallBackDict.Add(key, cbFire);
        }
    }

    public void AddFireWithTriggererCallBack(string key, OnFireWithTriggererCallback cbFire) {
        OnFireWithTriggererCallback cb;
        if (m_fireWithTrigCallBackDict.TryGetValue(key, out cb)) {
            cb += cbFire;
            m_fireWithTrigCallBackDict[key] = cb;
        } else {
            m_fireWithTrigCallBackDict.Add(key, cbFire);
        }
    }

    public void RegisterTriggerData(TriggerData data)
    {
        // An empty id gets a name from the current count, so the third registration becomes
        // "trigger2". If that name is already taken, the data is not registered.
        if (data.id.Length == 0) {
            data.id = "trigger" + m_triggerDataDict.Count.ToString();
        }
        if (!m_triggerDataDict.ContainsKey(data.id)) {
            m_triggerDataDict.Add(data.id, data);
        } else {
            Debug.LogWarning("Trigger ID " + data.id + " already exists on " + name);
        }
    }

    public TriggerData GetTriggerData(string id)
    {
        TriggerData retval;
        if (m_triggerDataDict.TryGetValue(id, out retval)) {
            return retval;
        }
        return null;
    }
    
    public void Fire(TriggerData data)
    {
        Fire(data, gameObject);
    }

    public void Fire(TriggerData data, GameObject triggerer)
    {
        // If this is enabled but has no triggers, leave
        if (data.IsEmpty() || data.IsEndOfList() || !gameObject.activeInHierarchy) {
            return;
        }

        // The same triggerer cannot start a second run until its current one finishes. Different
        // triggerers can run the same data at once.
        if (data.IsRunning(triggerer)) {
            return;
        }

        switch (data.type) {
        case FireMode.OnePerFire:
            StartCoroutine(FireOne(data, triggerer));
            break;
        case FireMode.AllSequentially:
            StartCoroutine(FireSequentially(data, triggerer));
            break;
        case FireMode.AllAtOnce:
            StartCoroutine(FireAllAtOnce(data, triggerer));
            break;
        case FireMode.Disabled:
        default:
            break;
        }
    }

    public void Fire(TriggerElement trigger)
    {
        // Fires a single key directly, bypassing lists and running state. WithTriggerer callbacks
        // receive null.
        StartCoroutine(DoFire(trigger, null));
    }

    public void StopAll()
    {
        StopAllCoroutines();
    }

    IEnumerator DoFire(TriggerElement trigger, GameObject triggerer)
    {
        // The delay counts from when DoFire starts. In sequential mode, delays therefore add up
        // across elements.
        if (trigger.delay > 0.0f) {
            yield return new WaitForSeconds(trigger.delay);
        }

        // Run the callback if there is one (does not including WithTriggerer versions)
        OnFireCallback callback;
        if (m_fireCallBackDict.TryGetValue(trigger.value, out callback)) {
            callback();
        }

        // Run the callback if there is one (does including WithTriggerer versions)
        OnFireWithTriggererCallback callbackOnTriggerer;
        if (m_fireWithTrigCallBackDict.TryGetValue(trigger.value, out callbackOnTriggerer)) {
            callbackOnTriggerer(triggerer);
        }
    }

    // One element on the list is fired off per Fire() is run on the trigger
    // (a different element is fired off each time the trigger fires)
    IEnumerator FireOne(TriggerData data, GameObject triggerer)
    {
        data.SetRunning(triggerer, true);

        yield return StartCoroutine(DoFire(data.triggers[data.Index], triggerer));
        data.AdvanceIndex();

        // Cleanup - order is important
        if (data.IsEndOfList()) {
            Complete(data);
        }
        data.SetRunning(triggerer, false);
    }

    // Every element on the list occurs before the callback
    IEnumerator FireSequentially(TriggerData data, GameObject triggerer)
    {
        data.SetRunning(triggerer, true);

        do {
            // The type is rechecked on every element, so disabling the data, or changing it to
            // another mode, ends the pass early.
            for (int i=0; i<data.GetListSize() && (data.type==FireMode.AllSequentially); i++) {
                yield return StartCoroutine(DoFire(data.triggers[i], triggerer));
            }
            Complete(data);
        } while (data.loop == LoopMode.AutoLoop);

        data.SetRunning(triggerer, false);
    }

    // Every element on the list occurs simultaneously
    // (Delayed elements may occur later)
    // (Result is fired async of the elements simultaneous!)
    IEnumerator FireAllAtOnce(TriggerData data, GameObject triggerer)
    {
        data.SetRunning(triggerer, true);

        do {
            float longestDelay = 0.0f;
            for (int i=0; i<data.GetListSize(); i++) {
                if (data.triggers[i].delay > longestDelay) {
                    longestDelay = data.triggers[i].delay;
                }
                StartCoroutine(DoFire(data.triggers[i], triggerer));
            }

            // Completes after the largest delay. With delays of 0.5, 2 and 1, Complete runs after
            // 2 seconds.
            yield return new WaitForSeconds(longestDelay);
            Complete(data);
        } while (data.loop == LoopMode.AutoLoop);

        data.SetRunning(triggerer, false);
    }

    void Complete(TriggerData data)
    {
        switch (data.loop) {
        case LoopMode.DisableWhenDone:
            // Later Fire calls do nothing. Reset only rewinds the index, so a level restore does
            // not undo this.
            data.type = FireMode.Disabled;
            break;
        case LoopMode.Replayable:
        case LoopMode.AutoLoop: // Keep looping
            // Rewinds so the next OnePerFire run starts again at element 0.
            data.ResetIndex();
            break;
        default:
            break;
        }
    }
}
