/// <summary>
/// A dialogue file under Resources/Dialogues: its lines in order.
/// </summary>
public class DialogueDataArray {
	public DialogueData[] data;
}
