/*
 * Stores a dialogue asset as an ordered array of lines, each with a speaker name, text and
 * portrait.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "New Dialogue", menuName = "Dialogue System/Dialogue")]
[Serializable]
public class Dialogue : ScriptableObject
{
    public DialogueLine[] lines;
}

[Serializable]
public class DialogueLine
{
    public string characterName;
    [TextArea(3, 10)]
    public string text;
    public Sprite characterPortrait;
}
