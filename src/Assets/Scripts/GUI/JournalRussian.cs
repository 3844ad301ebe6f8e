/*
 * When the current language is Russian, switches every child TextMesh, including inactive ones, to
 * the reference font and its material, then disables itself after that single run in Start.
 */
using UnityEngine;

public class JournalRussian : MonoBehaviour {

    public Font referenceFont;

	// Use this for initialization
	void Start () 
    {
        if (MgrLanguage.currLanguage == Language.Russian)
        {
            TextMesh[] tms = GetComponentsInChildren<TextMesh>(true);
            foreach (TextMesh tm in tms)
            {
                tm.font = referenceFont;
                tm.renderer.material = referenceFont.material;
            }
        }

        enabled = false;
	}
    void Update()
    {
    }
}
