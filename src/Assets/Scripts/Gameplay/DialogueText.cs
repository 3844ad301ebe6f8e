/*
 * Types one dialogue element into a TextMesh, one character per frame, after applying the
 * speaker's font, colour, size and line spacing.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TextMesh))]
public class DialogueText : MonoBehaviour
{
    TextMesh m_textMesh;

    void Start()
    {
        // The TextMesh is looked up in Start, so ClearText or PlayText called before Start has no
        // mesh to write to.
        m_textMesh = GetComponent<TextMesh>();
    }

    public void ClearText()
    {
        m_textMesh.text = string.Empty;
    }

    public IEnumerator PlayText(DialogueElement dlgElement)
    {
        SpeakerScheme scheme = SpeakerScheme.GetScheme(dlgElement.speaker);

        // Clear text
        m_textMesh.text = string.Empty;

        // Set scheme
        m_textMesh.font = scheme.font;
        renderer.material = scheme.font.material;
        renderer.material.color = scheme.color;
        m_textMesh.characterSize = scheme.charSize;
        m_textMesh.lineSpacing = scheme.lineSpacing;

        // Don't wait if space
        string text = dlgElement.text;
        float delayPerLetter = 0;

        int strIndex = 0;
        while (strIndex < text.Length)
        {
            // Spaces skip the per-letter wait; with delayPerLetter at 0 no character waits beyond
            // its frame.
            if (text[strIndex] != ' ')
            {
                float letterDelayCtr = 0;
                while (letterDelayCtr < delayPerLetter)
                {
                    letterDelayCtr += Time.deltaTime;
                    yield return 0;
                }
            }

            // Each character costs one frame, so a 20-character line takes 20 frames.
            m_textMesh.text += text[strIndex];
            yield return 0;
            ++strIndex;
        }
    }
}
