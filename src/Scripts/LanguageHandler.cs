/*
 * Loads localized text from a tab-separated file into one static array and hands strings out by
 * numeric ID. Awake runs InitLanguage, which picks the language (system language or a forced debug
 * locale) and then reads the file; the explicit SetLanguage overload switches the language and
 * rereads it. All state is static, so every instance shares one table, and GetText needs a read to
 * have happened first or the array is null.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class LanguageHandler : MonoBehaviour
{
	/// <summary>
	/// When true, SetLanguage() takes debugLocale as given and skips the English fallback.
	/// </summary>
	[NonSerialized]
	public static bool forceLocale;

	/// <summary>
	/// Also serves as the trace switch: any value other than 0 turns on the method-entry prints.
	/// </summary>
	[NonSerialized]
	public static SystemLanguage debugLocale;

	[NonSerialized]
	public static bool debugLanguage;

	/// <summary>
	/// Defaults to true, so every row read prints two lines.
	/// </summary>
	[NonSerialized]
	public static bool debugLocaleVerbose = true;

	[NonSerialized]
	public static SystemLanguage currentLanguage;

	[NonSerialized]
	public static string[] languageText;

	/// <summary>
	/// IDs at or above the array length (450) return "!!"; slots no row filled return null, and a
	/// negative ID passes the check and makes the index throw.
	/// </summary>
	public static string GetText(int stringID)
	{
		string result = default(string);
		if (stringID >= languageText.Length)
		{
			result = "!!";
		}
		else
		{
			if (debugLanguage)
			{
				print("LanguageHandler: Received request for " + currentLanguage + " ID #" + stringID);
			}
			result = languageText[stringID];
		}
		return result;
	}

	public new void Awake()
	{
		if (debugLocale != 0)
		{
			print("LanguageHandler.Awake()");
		}
		InitLanguage();
	}

	public static void InitLanguage()
	{
		if (debugLocale != 0)
		{
			print("LanguageHandler.InitLanguage()");
		}
		SetLanguage();
		ReadLanguageFile();
	}

	public static void SetLanguage()
	{
		if (debugLocale != 0)
		{
			print("LanguageHandler.SetLanguage()");
		}
		if (!forceLocale)
		{
			currentLanguage = Application.systemLanguage;
		}
		else
		{
			currentLanguage = debugLocale;
		}
		if (debugLocale != 0)
		{
			print("LanguageHandler.currentLanguage = " + currentLanguage);
		}
		// Only the unforced path falls back; a system language without its own column becomes
		// English, while a forced one is kept and later reads column 0.
		if (!forceLocale)
		{
			switch (Application.systemLanguage)
			{
			default:
				currentLanguage = SystemLanguage.English;
				if (debugLocale != 0)
				{
					print("LanguageHandler.SetLanguage() - Failed Language qualification, fallback set to English");
				}
				break;
			case SystemLanguage.English:
			case SystemLanguage.Spanish:
			case SystemLanguage.French:
			case SystemLanguage.Italian:
			case SystemLanguage.German:
			case SystemLanguage.Japanese:
			case SystemLanguage.Korean:
			case SystemLanguage.Chinese:
				break;
			}
		}
	}

	public static void SetLanguage(SystemLanguage newLanguage)
	{
		if (debugLocale != 0)
		{
			print("LanguageHandler.SetLanguage( explicit )");
		}
		currentLanguage = newLanguage;
		// This overload skips the support check, so an unlisted language reads column 0.
		ReadLanguageFile();
	}

	public static void ReadLanguageFile()
	{
		if (debugLocale != 0)
		{
			print("LanguageHandler.ReadLanguageFile()");
		}
		// The size is fixed, so a file with more than 450 data rows throws at the 451st.
		languageText = new string[450];
		StreamReader streamReader = new StreamReader("Assets/LanguageText.txt");
		string line = null;
		string[] fields = null;
		int row = 0;
		// The first line is read and dropped as a header, so data row 0 is the file's second line.
		line = streamReader.ReadLine();
		// Column 0 stays for English and any language not matched below.
		int column = 0;
		if (currentLanguage == SystemLanguage.French)
		{
			column = 1;
		}
		if (currentLanguage == SystemLanguage.Italian)
		{
			column = 2;
		}
		if (currentLanguage == SystemLanguage.German)
		{
			column = 3;
		}
		if (currentLanguage == SystemLanguage.Spanish)
		{
			column = 4;
		}
		if (currentLanguage == SystemLanguage.Korean)
		{
			column = 5;
		}
		if (currentLanguage == SystemLanguage.Japanese)
		{
			column = 6;
		}
		if (currentLanguage == SystemLanguage.Chinese)
		{
			column = 7;
		}
		while (line != null)
		{
			line = streamReader.ReadLine();
			if (line == null)
			{
				break;
			}
			fields = line.Split('\t');
			if (debugLocaleVerbose)
			{
				print("LanguageHandler.ReadLanguageFile(). Row#" + row + ": " + line + " (Length " + fields.Length + ")");
			}
			// A row with too few fields gets "..": with "Hello\tBonjour" and Italian (column 2)
			// there are only 2 fields, so ".." is stored.
			if (column < fields.Length)
			{
				languageText[row] = fields[column];
			}
			else
			{
				languageText[row] = "..";
			}
			if (debugLocaleVerbose)
			{
				print("LanguageHandler.ReadLanguageFile() Extracted word " + languageText[row] + " into languageText[" + row + "]");
			}
			row++;
		}
		if (debugLocale != 0)
		{
			print("LanguageHandler.ReadLanguageFile() - Total languageText length = " + languageText.Length);
		}
		streamReader.Close();
		GC.Collect();
	}
}
