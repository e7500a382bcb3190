/*
 * Plays the assigned dialogue through the DialogueManager instance when the scene starts.
 */
using UnityEngine;

public class DialogueStarter : MonoBehaviour
{
    public Dialogue dialogue;

    void Start()
    {
        DialogueManager.Instance.StartDialogue(dialogue);
    }
}
