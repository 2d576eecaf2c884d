/// <summary>
/// Which of the language's fonts a WLocalizationElement takes.
/// </summary>
public enum FontType {
	Main,
	Button,
	Title
}
