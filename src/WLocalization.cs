/*
 * Picks a two-letter language code from the device's system language, loads that language's XML
 * string table from Resources into a static dictionary, and loads three UI fonts. Get and
 * GetWithoutCaps read that dictionary, so keys come back as themselves until InitLanguage has run.
 * WLocalizationElement reads these static lookups and fonts in its Start, so the language must be
 * initialised before such components start. If loading the chosen language throws, InitLanguage
 * reloads with the English table.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class WLocalization
{
    /// <summary>
    /// Shared by loading and font selection; it becomes part of the resource path
    /// "Languages/&lt;code&gt;/strings", so every code needs a matching folder.
    /// </summary>
    static private string activeLanguage = "EN";

    private string[] fonts = new string[] { "Fira Sans", "Komika Axis", "Kozuka Gothic Pro", "NanumGothic" };

    /// <summary>
    /// These stay null until LoadLanguage runs, and Resources.Load gives null when an asset is
    /// absent; WLocalizationElement checks each one before assigning it.
    /// </summary>
    public static Font font_main = null;
    public static Font font_title = null;
    public static Font font_button = null;

		/// <summary>
		/// The codes are folder names as they stand, for example Ukrainian maps to "UK" and Swedish
		/// to "SE". Any language without a case, including Chinese, falls back to "EN".
		/// </summary>
		static void SetCurrentSystemLanguage (SystemLanguage language)
    {
        switch (language)
        {          
            case SystemLanguage.English:
					activeLanguage = "EN";
                break;
            case SystemLanguage.Russian:
					activeLanguage = "RU";
                break;
            case SystemLanguage.Spanish:
					activeLanguage = "ES";
                break;
            case SystemLanguage.Portuguese:
					activeLanguage = "PT";
                break;
            case SystemLanguage.SerboCroatian:
					activeLanguage = "SR";
                break;
            case SystemLanguage.German:
					activeLanguage = "DE";
                break;
            case SystemLanguage.French:
					activeLanguage = "FR";
                break;
            case SystemLanguage.Indonesian:
					activeLanguage = "ID";
                break;
            case SystemLanguage.Japanese:
					activeLanguage = "JA";
                break;
            case SystemLanguage.Korean:
					activeLanguage = "KO";
                break;
            case SystemLanguage.Danish:
					activeLanguage = "DA";
                break;
            case SystemLanguage.Italian:
					activeLanguage = "IT";
                break;
            case SystemLanguage.Ukrainian:
					activeLanguage = "UK";
                break;
            case SystemLanguage.Belarusian:
					activeLanguage = "BY";
                break;
            case SystemLanguage.Dutch:
					activeLanguage = "NL";
                break;
            case SystemLanguage.Swedish:
					activeLanguage = "SE";
                break;
            default:
					activeLanguage = "EN";
                break;
        }
    }

    /// <summary>
    /// The whole dictionary is replaced on every load, so strings from a previous language never
    /// remain.
    /// </summary>
    private static Dictionary<string, string> languageKeys = new Dictionary<string, string>();
    public static void InitLanguage() {
        SystemLanguage currentLanguage = Application.systemLanguage;
        
        // When WUtil.IsFBPlatform() is true, the system language is ignored and English is used.
        if (WUtil.IsFBPlatform()) {
            currentLanguage = SystemLanguage.English;
        }
        SetCurrentSystemLanguage(currentLanguage);

        // A missing file makes Resources.Load return null, so languageFile.ToString() throws.
        // Malformed XML or a duplicate name also throws. The catch then reloads with the default
        // "EN". An exception from that second load leaves InitLanguage uncaught.
        try
		{
			LoadLanguage(activeLanguage);
		}
		catch 
		{
			LoadLanguage();
		}
    }

    /// <summary>
    /// Parsing and loading XML file with localized strings
    /// </summary>
    /// <param name="language"> Specifies language file that should be loaded from Resources </param>
    private static void LoadLanguage(string language = "EN")
    {
        // Set before loading so that the fallback call also resets the code used by the font
        // methods.
        activeLanguage = language;
        TextAsset languageFile = Resources.Load<TextAsset>("Languages/" + activeLanguage + "/strings");

        languageKeys = new Dictionary<string, string>();

        string key = string.Empty;
        string value = string.Empty;

        XmlDocument doc = new XmlDocument();
		doc.LoadXml(languageFile.ToString());
        XmlElement root = doc.DocumentElement;
        // The XPath picks every string element with a name attribute at any depth. For example,
        // <string name="success">Done</string> gives the key "success" and the value "Done".
        XmlNodeList nodes = root.SelectNodes("//string[@name]");

		for (int i = 0; i < nodes.Count; i++)
        {
            key = nodes[i].Attributes["name"].Value;
            value = nodes[i].InnerText;
            // Add throws on a name that appears twice. That aborts this load, and InitLanguage
            // falls back to English.
            languageKeys.Add(key, value);
        }
		// GetFontTypeByLanguage returns "Latin" for every code, so all three fonts come from
		// Languages/Latin/Main, Title and Buttons.
		font_main = Resources.Load<Font> ("Languages/" + GetFontTypeByLanguage() + "/Main");
		font_title = Resources.Load<Font>("Languages/" + GetFontTypeByLanguage() + "/Title");
		font_button = Resources.Load<Font>("Languages/" + GetFontTypeByLanguage() + "/Buttons");
        WDebug.Log("Language loaded: " + activeLanguage);
    }

    /// <summary>
    /// Method that determines the font name
    /// for the currently loaded language
    /// </summary>
    private static string GetFont()
    {
        // KO and JA get their own fonts, and RU, SR, BY and UK share FiraSans. Every other code,
        // EN included, gets KomikaAxis.
        string currentLanguage = activeLanguage;
        string targetFont = string.Empty;
        switch (currentLanguage)
        {

            case "KO":
                targetFont = "NanumGothic";
                break;
            case "JA":
                targetFont = "KozukaGothicPro";
                break;
            case "RU":
			case "SR":
			case "BY":
			case "UK":
                targetFont = "FiraSans";
                break;
            default:
                targetFont = "KomikaAxis";
                break;
        }

        return targetFont;
    }

    private static string GetFontTypeByLanguage()
    {
		string currentLanguage = activeLanguage;
        string targetFont = string.Empty;
        // Every branch, default included, yields "Latin".
        switch (currentLanguage)
        {

            case "KO":
                targetFont = "Latin";
                break;
            case "JA":
				targetFont = "Latin";
                break;
			case "RU":
			case "SR":
			case "BY":
			case "UK":
			targetFont = "Latin";
                break;
            default:
				targetFont = "Latin";
                break;
        }

        return targetFont;
    }

    //OLD
    private static string GetFontLow()
    {
        string currentLanguage = activeLanguage;
        string targetFont = string.Empty;
        // Same mapping as GetFont, but with the names in lower case and without spaces.
        switch (currentLanguage)
        {

            case "KO":
                targetFont = "nanumgothic";
                break;
            case "JA":
                targetFont = "kozukagothicpro";
                break;
			case "RU":
			case "SR":
			case "BY":
			case "UK":
			targetFont = "firasans";
                break;
            default:
			targetFont = "komikaaxis";
                break;
        }

        return targetFont;
    }



    /// <summary>
    /// Method that is used for fetching localized text
    /// </summary>
    /// <param name="key"> Key for string that's being searched for </param>
    /// <returns> Returns localized string text defined by the key </returns>
    public static string Get(string key)
    {
        string toReturn = string.Empty;
        // In case the key is found
        if (languageKeys.TryGetValue(key, out toReturn))
        {
            toReturn = toReturn.Replace("\\N", "\n");
            toReturn = toReturn.Replace("\\'", "'");

            return toReturn;
        }
        key = key.Replace("\\N", "\n");

        key = key.Replace("\\'", "'");
        

        return key;
    }

	/// <summary>
	/// The lookup and the escape handling for found keys match Get. A missing key is returned
	/// unchanged, without replacements. Neither method changes letter case; uppercasing happens in
	/// WLocalizationElement.
	/// </summary>
	public static string GetWithoutCaps(string key)
	{
		string toReturn = string.Empty;
		// In case the key is found
		if (languageKeys.TryGetValue(key, out toReturn))
		{
			toReturn = toReturn.Replace("\\N", "\n");
			toReturn = toReturn.Replace("\\'", "'");

			return toReturn;
		}
		return key;
	}
}

/// <summary>
/// Used with text for string localization. 
/// </summary>
[RequireComponent(typeof(UnityEngine.UI.Text))]
public class WLocalizationElement : MonoBehaviour
{
    /// <summary>
    /// textBefore, localizedKey and textAfter are each looked up as keys. A value missing from the
    /// table comes back as written, so the before and after fields can also hold plain text.
    /// </summary>
    public string localizedKey;

    public bool translateText = false;
    public bool uppercase;
    public FontType fontType;

    public string textBefore = string.Empty;
    public string textAfter = string.Empty;

	public bool changeFont = true;

    /// <summary>
    /// Runs once, when the component starts. RequireComponent keeps a Text on the same object. Text
    /// changes only when translateText is set. The uppercase path uses Get and then ToUpper on the
    /// joined result, for example "" + "Play" + "!" becomes "PLAY!".
    /// </summary>
    void Start()
    {
        UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
        if (translateText && text != null)
        {
            if (uppercase) {
                text.text =   (WLocalization.Get(textBefore) +     WLocalization.Get(localizedKey) + WLocalization.Get(textAfter)).ToUpper();
            }
            else {
                text.text =    WLocalization.GetWithoutCaps(textBefore) +     WLocalization.GetWithoutCaps(localizedKey) + WLocalization.GetWithoutCaps(textAfter);
            }

        }
		// Font replacement is independent of translateText. A font that failed to load leaves the
		// existing font in place, and any other FontType value uses the main font.
		if (changeFont)
		{
			switch (fontType)
			{
			case FontType.Main:
					if (WLocalization.font_main) {
						text.font = WLocalization.font_main;
					}
				break;
			case FontType.Button:
					if (WLocalization.font_button)
					{
					text.font = WLocalization.font_button;
					}
				break;
			case FontType.Title:
					if (WLocalization.font_title)
					{
					text.font = WLocalization.font_title;
					}
				break;
			default:
					if (WLocalization.font_main)
					{
					text.font = WLocalization.font_main;
					}
				break;
			}
		}
    }
}
