/*
 * Chooses the next clip from a set, either at plain random or under one of two no-repeat rules.
 * All picking state lives on this asset, so every user of the same cue advances one shared
 * sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioCue : ScriptableObject 
{
	public enum RandomizeMode
    {
        Normal,
        NoRepeatConsecutive,
        NoRepeatEntireList
    }

    public AudioClip[] m_clips;
    /// <summary>
    /// Serves both as the two-clip alternation index and as the read position in the shuffled list.
    /// </summary>
    private int m_currIndex;
    public RandomizeMode m_randomiseMode = RandomizeMode.NoRepeatConsecutive; 
    private int m_prevRoll = -1;
    private List<int> m_randomIndexList = new List<int>();
	
    void OnEnable()
    {
        m_currIndex = 0;
        m_randomIndexList.Clear();
    }

    public AudioClip GetClip()
    {
        AudioClip clip = null;
        // An empty array falls through both branches and returns null.
        if (m_clips.Length == 1)
        {
            clip = m_clips[0];
        }
        else if (m_clips.Length > 1)
        {
            if (m_randomiseMode == RandomizeMode.Normal)
            {
                clip = m_clips[Random.Range(0, m_clips.Length)];
            }
            else
            {
                // With exactly two clips, both no-repeat modes just alternate. The index is bumped
                // before use, so the first call after OnEnable returns clip 1.
                if (m_clips.Length == 2)
                {
                    ++m_currIndex;
                    if (m_currIndex >= m_clips.Length)
                        m_currIndex = 0;

                    clip = m_clips[m_currIndex];
                }
                else
                {
                    switch (m_randomiseMode)
                    {
                        case RandomizeMode.NoRepeatConsecutive:
                            int randRoll = NoRepeatRandomRoll();
                            clip = m_clips[randRoll];
                            break;

                        case RandomizeMode.NoRepeatEntireList:
                            // A new order is drawn on first use and again once every entry of the
                            // current order has been returned.
                            if (m_randomIndexList.Count == 0 || m_currIndex == m_clips.Length)
                            {
                                GenerateShuffledList();
                                m_currIndex = 0;
                            }

                            clip = m_clips[m_randomIndexList[m_currIndex]];
                            m_currIndex++;
                            break;
                    }
                }
            }
        }
        return clip;
    }

    /// <summary>
    /// Reorders the list so the clip that ended the last pass cannot open the next one. The old
    /// last entry is held out, the rest except one are drawn into the front slots, and then the
    /// held entry goes second to last. For example, with old order 0,1,2,3, two of 0,1,2 fill slots
    /// 0 and 1, 3 takes slot 2, and the leftover takes slot 3. This needs three or more clips,
    /// which GetClip ensures.
    /// </summary>
    void GenerateShuffledList()
    {
        //Create list if it doesn't yet exist
        if (m_randomIndexList.Count == 0)
        {
            m_randomIndexList = new List<int>(m_clips.Length);
            for (int i = 0; i < m_clips.Length; i++)
            {
                m_randomIndexList.Add(i);
            }
        }
        List<int> usedIndices = new List<int>(m_randomIndexList);   //To prevent repeat
        int lastIndex = usedIndices[usedIndices.Count-1];
        usedIndices.RemoveAt(usedIndices.Count - 1);

        int ctr = 0;
        while (usedIndices.Count > 1)
        {
            int randIndex = Random.Range(0, usedIndices.Count);

            int temp = usedIndices[randIndex];
            usedIndices[randIndex] = usedIndices[usedIndices.Count - 1];
            usedIndices.RemoveAt(usedIndices.Count - 1);

            m_randomIndexList[ctr] = temp;
            ctr++;
        }
        m_randomIndexList[ctr] = lastIndex;
        m_randomIndexList[ctr + 1] = usedIndices[0];
    }

    int NoRepeatRandomRoll()
    {
        // A roll equal to the previous one shifts to the next index, wrapping round. With three
        // clips and previous roll 2, a roll of 2 becomes 0.
        int randRoll = Random.Range(0, m_clips.Length);
        if (randRoll == m_prevRoll)
        {
            randRoll++;
            if (randRoll >= m_clips.Length)
                randRoll = 0;
        }
        m_prevRoll = randRoll;

        return randRoll;
    }
}
