using System;

/// <summary>
/// One dialogue line: the speaking character and the localization key of the sentence.
/// </summary>
[Serializable]
public class DialogueData {
	public string character;
	public string sentence;
}
