/*
 * Holds settings for a floor light chase: panel lists keyed by integer, direction flags and timing
 * values.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorLightChaseSetup : MonoBehaviour
{
    /// <summary>
    /// Unity does not serialize dictionaries, so this map must be filled from script.
    /// </summary>
    public Dictionary<int, List<FloorLightPanel>> m_floorLightDict = new Dictionary<int, List<FloorLightPanel>>();
    public bool m_bIsHorizontal = true;
    public bool m_bLeftToRight = true;
    public float m_interval = 0.1f;
    public float m_durationOn = 1.1f;
    public float m_durationOff = 0.8f;
}
