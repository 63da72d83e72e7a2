/*
 * Keeps a local high-score list in a text file of checksummed lines and also reads and submits
 * scores through a web service. SaveScore appends one line per game, falling back to uniquely
 * named side files in the same folder after repeated write failures. LoadLocalEntries reads the
 * main file and every side file matching the pattern, deletes the side files, and rewrites the
 * main file with the best 100 entries. The top-entry and by-name queries build on it. Every file
 * operation retries up to ten times, pumping UI messages, forcing garbage collection and sleeping
 * 5 ms between attempts. Lines whose checksum does not match are skipped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using System.Windows.Forms;
using System.Threading;
using Doodle_Jump_PC.Properties;

/// <summary>
/// Holds no instance state; the file paths are static and shared by every instance.
/// </summary>
internal sealed class ScoreStore
{
    /// <summary>
    /// Main score file, built from the app data folder plus a suffix from the string table.
    /// </summary>
    public static string DataFilePath = String.Concat(Bootstrap.AppDataPath, StringTable.Get(351355736));
    /// <summary>
    /// Records the file the latest AppendScoreLog call targeted; it is the main file unless that
    /// call had to fall back to a side file.
    /// </summary>
    public static string LastLogPath = String.Empty;

    /// <summary>
    /// Goes through LoadLocalEntries, which sorts and rewrites the file, so the first element is
    /// the highest local score; returns null when there is none.
    /// </summary>
    public ScoreEntry GetTopEntry()
    {
        List<ScoreEntry> list = GetTopEntries(1, true);

        if (list.Count >= 1)
        {
            return list[0];
        }
        return null;
    }

    /// <summary>
    /// Asks the server for one entry of the given period and returns it, or null when the request
    /// fails or returns nothing.
    /// </summary>
    public ScoreEntry GetTopEntryFor(Period period)
    {
        List<ScoreEntry> list = FetchOnline(1, period);
        if (list.Count >= 1)
        {
            return list[0];
        }
        return null;
    }

    /// <summary>
    /// A count of 0 means no limit. Any network or parse error ends reading quietly, and the
    /// entries parsed so far are still returned.
    /// </summary>
    public List<ScoreEntry> FetchOnline(int intNumElementsWantReturned, Period TimeFrame)
    {
        List<ScoreEntry> list = new List<ScoreEntry>();
        int intQuantityAdded = 0;
        String strLine;
        // Period.ToString() puts the enum member name, such as MONTH, into the query.
        String strUrl = StringTable.Get(351356156) + intNumElementsWantReturned + StringTable.Get(351356089) + TimeFrame.ToString();
        System.IO.StreamReader stream = null;
        try
        {
            System.Net.WebRequest webRequest = System.Net.WebRequest.Create(strUrl);
            stream = new System.IO.StreamReader(webRequest.GetResponse().GetResponseStream());

            // With a count of 0 the counter never moves, so every line is read.
            while (((intNumElementsWantReturned == 0) || (intQuantityAdded < intNumElementsWantReturned)) && ((strLine = stream.ReadLine()) != null))
            {
                if (strLine.Contains(StringTable.Get(351355983)))
                {
                    // Expects at least name, score and date fields; a short line or a non-numeric
                    // score throws and ends the loop through the catch.
                    string[] parts = strLine.Split('|');
                    ScoreEntry entry = new ScoreEntry(parts[0], Convert.ToInt32(parts[1]), parts[2]);
                    list.Add(entry);
                    if (intNumElementsWantReturned != 0)
                        intQuantityAdded++;
                }
            }
        }
        catch { }
        finally
        {
            // If the request failed before the reader was made, stream is null; the empty catches
            // absorb the resulting exceptions.
            try { stream.Close(); }
            catch { }
            try { stream.Dispose(); }
            catch { }
        }
        return list;
    }

    /// <summary>
    /// The sort flag is not passed on: LoadLocalEntries always sorts. For example, asking for 5
    /// entries from a list of 3 returns all 3.
    /// </summary>
    public List<ScoreEntry> GetTopEntries(int intNumElementsWantReturned, bool sort)
    {
        List<ScoreEntry> list = LoadLocalEntries();
        return list.GetRange(0, Math.Min(intNumElementsWantReturned, list.Count));
    }

    private List<ScoreEntry> ReadEntries(int intNumElementsWantReturned, bool sort, String strFileName)
    {
        return ReadEntries(intNumElementsWantReturned, sort, strFileName, 0);
    }

    /// <summary>
    /// iteration counts retries. On a read failure, everything read in that attempt is dropped and
    /// the method calls itself again, until iteration reaches 10.
    /// </summary>
    private List<ScoreEntry> ReadEntries(int intNumElementsWantReturned, bool sort, String strFileName, int iteration)
    {
        string[] parts;
        List<ScoreEntry> list;

        List<ScoreEntry> retList = new List<ScoreEntry>();

        System.IO.StreamReader reader = null;

        try
        {
            string line;
            int intQuantityAdded = 0;
            reader = new System.IO.StreamReader(strFileName);

            // The limit is one more than requested; for example, a request of 2 stops after 3
            // valid lines. With 0 the counter stays 0, so the whole file is read.
            while ((intQuantityAdded < (intNumElementsWantReturned + 1)) && ((line = reader.ReadLine()) != null))
            {
                if (line.Contains(StringTable.Get(351355983)))
                {
                    parts = line.Split('|');
                    // Lines with fewer than four fields are skipped rather than treated as errors.
                    if (parts.Length < 4)
                        continue;
                    // The checksum covers the raw name, score and date text joined with no
                    // separator, as AppendScoreLog produced it.
                    string checksum = ComputeChecksum(parts[0] + parts[1] + parts[2]);
                    if (parts[3] == checksum)
                    {
                        ScoreEntry entry = new ScoreEntry(parts[0], Convert.ToInt32(parts[1]), parts[2], parts[3]);
                        retList.Add(entry);
                        if (intNumElementsWantReturned != 0)
                            intQuantityAdded++;
                    }
                }
            }
            if (sort)
            {
                retList = SortEntries(retList);
            }
            list = retList;
        }
        catch
        {
            // The reader may be null here if opening the file failed; the empty catches absorb
            // that.
            try { reader.Close(); }
            catch { }
            try { reader.Dispose(); }
            catch { }


            if (iteration < 10)
            {
                Application.DoEvents();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Thread.Sleep(5);
                list = ReadEntries(intNumElementsWantReturned, sort, strFileName, iteration + 1);
            }
            else
            {
                // After the final failed attempt, returns one placeholder entry with score 0 and
                // empty date and checksum instead of an empty list.
                List<ScoreEntry> retList2 = new List<ScoreEntry>();
                retList2.Add(new ScoreEntry(StringTable.Get(351355975), 0, String.Empty, String.Empty));
                list = retList2;
            }
        }
        finally
        {
            try { reader.Close(); }
            catch { }
            try { reader.Dispose(); }
            catch { }
        }
        return list;
    }

    public void SaveScore(int intScore, String strName)
    {
        AppendScoreLog(intScore, strName, 0);
    }

    /// <summary>
    /// Scores of 0 or 1 are not written, and nothing is written when the program was started with
    /// command-line arguments.
    /// </summary>
    public void AppendScoreLog(int intScore, String strName, int iteration)
    {
        LastLogPath = DataFilePath;

        if ((intScore > 1) && (Bootstrap.CommandArgs.Length == 0))
        {
            System.IO.StreamWriter writer = null;
            try
            {
                if (strName.Length < 1)
                    strName = Environment.UserName;

                DateTime now = DateTime.Now;

                // The short date depends on the current culture, and the same text feeds the
                // checksum, so the checksum check only needs it to round-trip unchanged.
                String strDate = now.ToShortDateString();
                String strChecksum = ComputeChecksum(strName + intScore + strDate);

                String lineToWrite = strName + StringTable.Get(351355983) + intScore + StringTable.Get(351355983) + strDate + StringTable.Get(351355983) + strChecksum;
                // From the fifth retry onward, writes to a new side file instead of the main one.
                // For example, with iteration 5 and random number 42, the name is the base file
                // name plus "542" plus the original extension. The loop repeats until the name is
                // unused.
                if (iteration > 4)
                {
                    do
                    {
                        LastLogPath = Path.GetDirectoryName(DataFilePath)
                            + StringTable.Get(351356011)
                            + Path.GetFileNameWithoutExtension(DataFilePath)
                            + iteration.ToString() + GameplayScreen.Rng.Next(0, 1000)
                            + Path.GetExtension(DataFilePath);
                    } while (File.Exists(LastLogPath));
                }

                // AppendText creates the file if it is missing, so a fresh side file needs no
                // setup.
                writer = File.AppendText(LastLogPath);
                writer.WriteLine(lineToWrite);
            }
            catch
            {
                // writer is null if AppendText threw; those exceptions are swallowed.
                try { writer.Flush(); }
                catch { }
                try { writer.Close(); }
                catch { }
                try { writer.Dispose(); }
                catch { }

                // Retries recurse with iteration + 1 and stop silently after iteration 10, losing
                // the score.
                if (iteration < 10)
                {
                    Application.DoEvents();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    Thread.Sleep(5);
                    AppendScoreLog(intScore, strName, iteration + 1);
                }
            }
            finally
            {
                try { writer.Flush(); }
                catch { }
                try { writer.Close(); }
                catch { }
                try { writer.Dispose(); }
                catch { }
            }
        }
    }

    /// <summary>
    /// Returns the server's cleaned reply, or an empty string when submission is skipped or fails.
    /// recurs allows exactly one retry when the reply lacks the expected marker.
    /// </summary>
    public string SubmitOnline(int intScore, String strName, bool recurs)
    {
        try
        {
            // Submission only happens in the GameLevels map mode, with the network flag set and
            // score submission enabled.
            if ((CustomMapMode)Settings.Default.useCustomMaps != CustomMapMode.GameLevels)
            {
                return String.Empty;
            }
            else if (Settings.Default.NetConnected == false)
            {
                return String.Empty;
            }
            else if (Settings.Default.submitScore == false)
            {
                return String.Empty;
            }
            else
            {
                if (strName.Length < 1)
                    strName = Environment.UserName;

                // Scores below 10000 are never sent.
                if (intScore < 10000)
                {
                    return String.Empty;
                }

                DateTime now = DateTime.Now;
                String strUrlDate = now.ToShortDateString();
                String strUrlChecksum = ComputeChecksum(strName + intScore + strUrlDate);

                // Name, score, date and version go as Base64 of their UTF-8 bytes. The checksum
                // and CPU info are appended as they are.
                String response = MessageDialog.TryDownload(StringTable.Get(351356003), StringTable.Get(351355944)
                    + ToBase64(strName)
                    + StringTable.Get(351355967) + ToBase64(intScore.ToString())
                    + StringTable.Get(351355957) + ToBase64(strUrlDate)
                    + StringTable.Get(351355851) + strUrlChecksum
                    + StringTable.Get(351355841) + ToBase64(Settings.Default.CurrentVersion)
                    + StringTable.Get(351355863) + Settings.Default.cpuInfo);
                // A reply counts as accepted only if it contains the marker string. Three
                // substrings are then stripped, and the first 50 characters are logged.
                if (response.Contains(StringTable.Get(351355885)))
                {
                    response = response.Replace(StringTable.Get(351355877), "");
                    response = response.Replace(StringTable.Get(351355898), "");
                    response = response.Replace(StringTable.Get(351355791), "");

                    Logger.GetInstance().WriteLine(StringTable.Get(351355781) + response.Substring(0, Math.Min(50, response.Length))
                        + StringTable.Get(351355838));

                    return response;
                }
                else
                {
                    if (!recurs)
                    {
                        return SubmitOnline(intScore, strName, true);
                    }
                    return String.Empty;
                }
            }
        }
        catch
        {
            return String.Empty;
        }
    }

    /// <summary>
    /// Returns an empty list without touching side files when the main file is missing.
    /// </summary>
    public List<ScoreEntry> LoadLocalEntries()
    {
        if (File.Exists(DataFilePath))
        {
            List<ScoreEntry> retList = new List<ScoreEntry>();
            // The search pattern, built from a string-table prefix and the main file's extension,
            // also matches the main file itself. Each file is read in full and unsorted.
            string[] fileNames = Directory.GetFiles(Path.GetDirectoryName(DataFilePath),
                StringTable.Get(351355830) + Path.GetExtension(DataFilePath));
            foreach (string file in fileNames)
            {
                // Side files are deleted right after being read, so their entries survive only
                // through the rewrite below.
                retList.InsertRange(0, ReadEntries(0, false, file));
                if (file != DataFilePath)
                    File.Delete(file);
            }

            // Entries are ranked by score, and only the top 100 are kept.
            retList = SortEntries(retList);
            int scoreSaved = 100;

            if (retList.Count > scoreSaved)
            {
                retList.RemoveRange(scoreSaved, retList.Count - scoreSaved);
            }

            int iteration = 0;
            while (true)
            {
                StreamWriter sw = null;
                try
                {
                    // Opening the StreamWriter truncates the main file, which is then rebuilt from
                    // the merged list. Entries with empty names are not written back.
                    sw = new StreamWriter(DataFilePath);
                    for (int i = 0; i < retList.Count; i++)
                    {
                        if (retList[i].Name.Length >= 1)
                            sw.WriteLine(retList[i].Name + StringTable.Get(351355983) + retList[i].Score + StringTable.Get(351355983) +
                                retList[i].Date + StringTable.Get(351355983) +
                                retList[i].checksum);
                    }
                }
                catch
                {
                    try { sw.Flush(); }
                    catch { }
                    try { sw.Close(); }
                    catch { }
                    try { sw.Dispose(); }
                    catch { }
                    // Up to ten retries. The finally block runs before each continue. After the
                    // last failure the loop breaks and the merged list is still returned.
                    if (iteration++ < 10)
                    {

                        Application.DoEvents();
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        Thread.Sleep(5);
                        continue;
                    }
                }
                finally
                {
                    try { sw.Flush(); }
                    catch { }
                    try { sw.Close(); }
                    catch { }
                    try { sw.Dispose(); }
                    catch { }
                }
                break;
            }
            return retList;
        }
        else
        {
            return new List<ScoreEntry>();
        }
    }

    public List<ScoreEntry> GetEntriesByName(String name)
    {
        return ReadEntriesByName(name, 0);
    }

    /// <summary>
    /// Unlike ReadEntries, this does not filter on the separator string. It matches the name
    /// exactly and case-sensitively, and reads only the main file, not side files.
    /// </summary>
    public List<ScoreEntry> ReadEntriesByName(String name, int iteration)
    {
        string[] parts;
        List<ScoreEntry> list;
        List<ScoreEntry> retList = new List<ScoreEntry>();
        System.IO.StreamReader reader = null;
        try
        {
            // A missing file yields an empty list, not the placeholder entry.
            if (File.Exists(DataFilePath))
            {
                reader = new System.IO.StreamReader(DataFilePath);
                string line;


                while ((line = reader.ReadLine()) != null)
                {
                    parts = line.Split('|');
                    if (parts.Length < 4)
                        continue;
                    string checksum = ComputeChecksum(parts[0] + parts[1] + parts[2]);

                    if (parts[3] == checksum && parts[0] == name)
                    {
                        ScoreEntry score = new ScoreEntry(parts[0], Convert.ToInt32(parts[1]), parts[2], parts[3]);
                        retList.Add(score);
                    }
                }
            }
            list = retList;
        }
        catch
        {
            try { reader.Close(); }
            catch { }
            try { reader.Dispose(); }
            catch { }

            // Same retry scheme as ReadEntries: ten retries, then a single placeholder entry.
            if (iteration < 10)
            {

                Application.DoEvents();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Thread.Sleep(5);
                list = ReadEntriesByName(name, iteration + 1);
            }
            else
            {
                List<ScoreEntry> retList2 = new List<ScoreEntry>();
                retList2.Add(new ScoreEntry(StringTable.Get(351355975), 0, String.Empty, String.Empty));
                list = retList2;
            }
        }
        finally
        {
            try { reader.Close(); }
            catch { }
            try { reader.Dispose(); }
            catch { }
        }
        return list;
    }

    /// <summary>
    /// Sorts the given list in place, highest score first, and returns the same instance. List.Sort
    /// is unstable, so entries with equal scores may end in any order.
    /// </summary>
    public List<ScoreEntry> SortEntries(List<ScoreEntry> list)
    {
        list.Sort(delegate(ScoreEntry s1, ScoreEntry s2)
        {
            if (s1.Score < s2.Score) return 1;
            else if (s1.Score > s2.Score) return -1;
            else return 0;
        });
        return list;
    }

    /// <summary>
    /// Appends a string-table suffix, hashes the UTF-8 bytes with MD5, and builds a lowercase
    /// hex-style string per byte. It returns the first 15 characters in upper case, and the same
    /// input always yields the same result.
    /// </summary>
    private String ComputeChecksum(String input)
    {
        input += StringTable.Get(351355726);
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] bs = System.Text.Encoding.UTF8.GetBytes(input);
        bs = md5.ComputeHash(bs);
        StringBuilder hex = new StringBuilder();
        foreach (byte b in bs)
        {
            hex.Append(b.ToString(StringTable.Get(351355713)).ToLower());
        }
        String digest = hex.ToString();
        return digest.Substring(0, 15).ToUpper();
    }

    public String GetPlayerName()
    {
        return Settings.Default.Name;
    }

    /// <summary>
    /// An empty name falls back to the Windows user name, as in saving and submitting.
    /// </summary>
    public void SetPlayerName(String setTo)
    {
        if (setTo.Length < 1)
            setTo = Environment.UserName;
        Settings.Default.Name = setTo;
    }

    public static string ToBase64(string text)
    {
        System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
        byte[] encbuff = encoder.GetBytes(text);
        string base64 = Convert.ToBase64String(encbuff);
        return base64;
    }

    /// <summary>
    /// Member names are sent as text in FetchOnline's query, so renaming them changes the request.
    /// </summary>
    public enum Period
    {
        TODAY = 0,
        MONTH = 1,
        ALL = 2
    }
}
