// Stand-in for NGUI's Localization (the UI library is not available here): texts from Resources/Localization.txt, a CSV "KEY,English[,other languages]" with quoted fields allowed.
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mTexts;
	static string mLanguage = "English";

	public static string language
	{
		get { return mLanguage; }
		set { if (!string.IsNullOrEmpty(value)) mLanguage = value; }
	}

	// The text in the current language, else in English, else the key itself.
	public static string Get(string key)
	{
		if (mTexts == null) Load();
		string[] row;
		if (key == null || !mTexts.TryGetValue(key, out row)) return key;
		int i = System.Array.IndexOf(mLanguages, mLanguage);
		if (i >= 0 && i < row.Length && row[i] != "") return row[i];
		return row.Length > 0 && row[0] != "" ? row[0] : key;
	}

	static void Load()
	{
		mTexts = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		string path = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Localization.txt");
		if (!File.Exists(path)) return;
		bool header = true;
		foreach (List<string> cells in ReadCsv(File.ReadAllText(path)))
		{
			if (cells.Count < 1 || cells[0] == "") continue;
			string[] values = cells.GetRange(1, cells.Count - 1).ToArray();
			if (header) { mLanguages = values; header = false; }
			else mTexts[cells[0]] = values;
		}
	}

	// Rows of cells; a quoted cell may hold commas, line breaks and doubled quotes.
	static IEnumerable<List<string>> ReadCsv(string text)
	{
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(cell.ToString()); cell.Length = 0; }
			else if (c == '\n') { row.Add(cell.ToString().TrimEnd('\r')); cell.Length = 0; yield return row; row = new List<string>(); }
			else cell.Append(c);
		}
		if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString().TrimEnd('\r')); yield return row; }
	}
}
