/*
 * Lists dialogue speakers; SpeakerID holds one name per speaker from Scientist (0) to Message (5),
 * with Undefined and Max having no entry.
 */
using UnityEngine;

public class DialogueSettings 
{
    public enum Speaker { Undefined = -1, Scientist, SuperEgo, Id, Ego, OtherNpc, Message, Max }
    public string[] SpeakerID = new string[] {"Scientist", "SuperEgo", "Id", "Ego", "Other", "Message"};
}
