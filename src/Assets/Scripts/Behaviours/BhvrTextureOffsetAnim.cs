/*
 * Scrolls the main texture offset of the renderer's material by m_speed per second while m_enabled
 * is set. Each trigger fire toggles scrolling on or off.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
public class BhvrTextureOffsetAnim : MonoBehaviour
{
    public string m_id = "animTexture";
    public bool m_enabled = true;

    public Vector2 m_speed = Vector2.zero;
    private Vector2 m_offSet = Vector2.zero;
    private TriggerBase m_trigger;

    // Use this for initialization
    void Start ()
    {
        m_trigger = GetComponent< TriggerBase >();
        m_trigger.AddFireCallBack( m_id, ToggleAnim );
    }

    private void ToggleAnim()
    {
        m_enabled = !m_enabled;
    }

    void Update ()
    {
        if( m_enabled )
        {
            m_offSet += Time.deltaTime * m_speed;
            // Offsets repeat every whole unit, so % 1 keeps the applied value below magnitude 1
            // while m_offSet keeps accumulating.
            renderer.material.SetTextureOffset( "_MainTex", new Vector2( m_offSet.x % 1, m_offSet.y % 1 ) );
        }
   
    }
}
