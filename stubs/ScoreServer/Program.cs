// Stand-in for the game's online server (the real one can't be had): stores submitted scores, answers fetch, update check and cheat report on localhost.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

static class Program
{
    const string Salt = "dj-pc-2010";
    const string TimeFormat = "yyyy-MM-ddTHH:mm:ss";
    static readonly object FileLock = new object();
    static string dataDir;

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8377;
        dataDir = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("SCORESERVER_DATA");
        if (string.IsNullOrEmpty(dataDir))
            dataDir = AppDomain.CurrentDomain.BaseDirectory;
        Directory.CreateDirectory(dataDir);

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        Console.WriteLine("ScoreServer listening on http://localhost:" + port + "/ , data folder " + Path.GetFullPath(dataDir));
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    static void Handle(HttpListenerContext context)
    {
        int status = 200;
        string body;
        try
        {
            string raw = context.Request.RawUrl;
            int q = raw.IndexOf('?');
            string path = (q < 0 ? raw : raw.Substring(0, q)).ToLowerInvariant();
            Dictionary<string, string> query = ParseQuery(q < 0 ? "" : raw.Substring(q + 1));
            switch (path)
            {
                case "/submit": body = Submit(query); break;
                case "/scores": body = Scores(query); break;
                case "/cheat": body = Cheat(query); break;
                case "/update.xml":
                    string file = Path.Combine(dataDir, "update.xml");
                    if (File.Exists(file)) body = File.ReadAllText(file);
                    else { status = 404; body = "Not found"; }
                    break;
                default: status = 404; body = "Not found"; break;
            }
        }
        catch (Exception ex)
        {
            status = 500;
            body = "Error: " + ex.Message;
        }
        try
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch { }
        Console.WriteLine(DateTime.Now.ToString(TimeFormat) + " " + context.Request.RawUrl + " -> " + status);
    }

    // '+' is kept: the values are base64.
    static Dictionary<string, string> ParseQuery(string query)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        foreach (string pair in query.Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
            result[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
        }
        return result;
    }

    static string Get(Dictionary<string, string> query, string key)
    {
        string value;
        return query.TryGetValue(key, out value) ? value : null;
    }

    static string FromBase64(string value)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(value));
    }

    // Same as ScoreStore.ComputeChecksum in the game.
    static string ComputeChecksum(string input)
    {
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(input + Salt));
        StringBuilder s = new StringBuilder();
        foreach (byte b in hash)
            s.Append(b.ToString("x2"));
        return s.ToString().Substring(0, 15).ToUpper();
    }

    static string Submit(Dictionary<string, string> query)
    {
        string name, score, date, check = Get(query, "check");
        try
        {
            name = FromBase64(Get(query, "name"));
            score = FromBase64(Get(query, "score"));
            date = FromBase64(Get(query, "date"));
        }
        catch
        {
            return "Error: missing or malformed field.";
        }
        int n;
        if (!int.TryParse(score, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
            return "Error: bad score.";
        if (name.Length == 0 || (name + date).IndexOfAny(new[] { '|', '\r', '\n' }) >= 0)
            return "Error: bad name or date.";
        if (check != ComputeChecksum(name + score + date))
            return "Error: checksum mismatch.";
        lock (FileLock)
            File.AppendAllText(Path.Combine(dataDir, "scores.txt"),
                name + "|" + n + "|" + date + "|" + DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture) + "\n");
        return "[OK]Score " + n + " saved for " + name + ".[/OK]";
    }

    static string Scores(Dictionary<string, string> query)
    {
        int count;
        if (!int.TryParse(Get(query, "count"), out count) || count < 0)
            return "Error: bad count.";
        string period = (Get(query, "period") ?? "ALL").ToUpperInvariant();
        DateTime now = DateTime.Now;
        Func<DateTime, bool> inPeriod;
        switch (period)
        {
            case "TODAY": inPeriod = t => t.Date == now.Date; break;
            case "MONTH": inPeriod = t => t.Year == now.Year && t.Month == now.Month; break;
            case "ALL": inPeriod = t => true; break;
            default: return "Error: bad period.";
        }
        string file = Path.Combine(dataDir, "scores.txt");
        string[] lines;
        lock (FileLock)
            lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        var scores = lines.Select(l => l.Split('|')).Where(p => p.Length == 4)
            .Where(p => inPeriod(DateTime.ParseExact(p[3], TimeFormat, CultureInfo.InvariantCulture)))
            .OrderByDescending(p => int.Parse(p[1]))
            .Select(p => p[0] + "|" + p[1] + "|" + p[2]);
        if (count > 0)
            scores = scores.Take(count);
        StringBuilder body = new StringBuilder();
        foreach (string line in scores)
            body.Append(line).Append('\n');
        return body.ToString();
    }

    static string Cheat(Dictionary<string, string> query)
    {
        string info = Get(query, "info") ?? "";
        string text;
        try { text = FromBase64(info); }
        catch { text = info; }
        lock (FileLock)
            File.AppendAllText(Path.Combine(dataDir, "cheats.txt"),
                DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture) + " " + text.Replace('\n', ' ') + "\n");
        Console.WriteLine("Cheat report: " + text);
        return "Report received.";
    }
}
