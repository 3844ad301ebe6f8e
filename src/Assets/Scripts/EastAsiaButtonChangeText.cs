/*
 * On Start, removes any UITextSetter on this object and then waits for the end of the frame. This
 * code never reads the two strings.
 */
using UnityEngine;
using System.Collections;

public class EastAsiaButtonChangeText : MonoBehaviour 
{
    public string m_japanese = string.Empty;
    public string m_chinese = string.Empty;

	IEnumerator Start () 
    {
        UITextSetter setter = GetComponent<UITextSetter>();

        if (setter != null)
        {
            Destroy(setter);
            yield return new WaitForEndOfFrame();
        }

    }
}
