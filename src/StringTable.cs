using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

// The game's string table: one lookup of an id in StringTable.txt (beside the exe), one "id<TAB>text" line per id.
public static class StringTable
{
    /// <summary>
    /// Passing true makes the first Get load the file exactly once even across threads; an
    /// exception from Load is cached and thrown again on every later Get.
    /// </summary>
    private static readonly Lazy<Dictionary<int, string>> table = new Lazy<Dictionary<int, string>>(Load, true);

    public static string Get(int id)
    {
        string text;
        // An unknown id throws instead of returning null or empty text.
        if (!table.Value.TryGetValue(id, out text))
            throw new KeyNotFoundException("StringTable: unknown id " + id);
        return text;
    }

    private static Dictionary<int, string> Load()
    {
        Dictionary<int, string> result = new Dictionary<int, string>();
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StringTable.txt");
        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
        {
            int tab = line.IndexOf('\t');
            // Lines with no tab, or with the tab first (an empty id), are skipped; a non-numeric
            // id makes int.Parse throw and fails the whole load.
            if (tab <= 0)
                continue;
            // For a repeated id the later line wins.
            result[int.Parse(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
        }
        return result;
    }

    /// <summary>
    /// Turns \t, \n and \\ into a tab, a newline and one backslash; any other escape, and a
    /// trailing lone backslash, stay as written.
    /// </summary>
    private static string Unescape(string text)
    {
        if (text.IndexOf('\\') < 0)
            return text;
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\\' && i + 1 < text.Length)
            {
                char n = text[++i];
                if (n == 't') c = '\t';
                else if (n == 'n') c = '\n';
                else if (n == '\\') c = '\\';
                else { sb.Append(c); c = n; }
            }
            sb.Append(c);
        }
        return sb.ToString();
    }
}
