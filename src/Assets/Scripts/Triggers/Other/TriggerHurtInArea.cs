using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Trigger when we get hurt, but are in the specified area (lasers are hard to detect when its sharp)
[RequireComponent(typeof (TriggerBase))]
[RequireComponent(typeof (Collider))]
public class TriggerHurtInArea : MonoBehaviour
{
    public TriggerData m_triggerData;
 
    private TriggerBase m_triggerBase;
    private CharacterLightHandler m_lightHandler;

    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.RegisterTriggerData(m_triggerData);

        // The character is looked up once, so a later change of activeCharacter is not followed.
        m_lightHandler = (CharacterLightHandler) MgrCharacter.Instance.activeCharacter.GetComponent(typeof(CharacterLightHandler));
    }

    void OnTriggerEnter(Collider other)
    {
        // Is this object even on the valid layer to trigger us
        if (Utility.isObjectInLayer(other.gameObject, Settings.LAYERMASK_CHARACTER_ONLY)) {
            // wasHurt starts false, so a character already hurt on entry fires at once.
            StartCoroutine(DetectHurt());
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Is this object even on the valid layer to trigger us
        if (Utility.isObjectInLayer(other.gameObject, Settings.LAYERMASK_CHARACTER_ONLY)) {
            StopAllCoroutines();
        }
    }

    IEnumerator DetectHurt()
    {
        bool wasHurt = false;
        while (true) {
            // Fires only when IsHurtByLight turns true, once per hurt, not every frame while hurt.
            if (!wasHurt && m_lightHandler.IsHurtByLight) {
                m_triggerBase.Fire(m_triggerData);
            }
            wasHurt = m_lightHandler.IsHurtByLight;
            yield return 0;
        }
    }
}
