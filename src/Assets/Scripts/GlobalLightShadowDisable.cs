/*
 * Turns this object's light shadows off when the quality level is below a set threshold and makes
 * them hard otherwise, rechecking on Awake and on each quality-change message.
 */
using UnityEngine;

public class GlobalLightShadowDisable : MonoBehaviour {
  public int m_minQualityLevelBeforeDisable = 2;

  // Use this for initialization
  void Awake () {
		AdjustShadowSetting();
  }

  void OnEnable () {
    Messenger.Listen(typeof(MessageQualityChange), OnQualityChange);
  }

  void OnDisable () {
    Messenger.Remove(typeof(MessageQualityChange), OnQualityChange);
  }

  void OnQualityChange (Message m) {
    AdjustShadowSetting();
  }

  void AdjustShadowSetting () {
    // With the default of 2, levels 0 and 1 get no shadows and level 2 and up get hard shadows.
    if (QualitySettings.GetQualityLevel() < m_minQualityLevelBeforeDisable)
    {
      light.shadows = LightShadows.None;
    }
    else
    {
      light.shadows = LightShadows.Hard;
    }
  }
}
