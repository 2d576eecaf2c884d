/*
 * Serializable pairing of a name with an array of DialogueData sentences, stored as the
 * constructor receives them.
 */
using System;

[Serializable]
public class WDialogue {
    public string name;
    public DialogueData[] sentences;

    public WDialogue(string _name, DialogueData[] _sentences)
    {
        name = _name;
        sentences = _sentences;

    }

}
