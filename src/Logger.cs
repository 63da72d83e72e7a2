using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's log: appends lines to Log.txt in the data folder and keeps the recent ones for the crash report.
/// </summary>
public sealed class Logger
{
    /// <summary>
    /// At most this many lines stay in memory for the crash report; once the count passes it, the
    /// oldest line is dropped first.
    /// </summary>
    const int RecentCapacity = 60;

    static readonly Logger instance = new Logger();
    static readonly object sync = new object();
    static readonly Queue<string> recent = new Queue<string>();
    static string currentStep = string.Empty;

    public static Logger GetInstance()
    {
        return instance;
    }

    /// <summary>The step the program is at; each new step is logged.</summary>
    public static string CurrentStep
    {
        get { return currentStep; }
        set
        {
            // Null is stored as empty, so the getter never returns null.
            currentStep = value ?? string.Empty;
            instance.WriteLine(currentStep);
        }
    }

    /// <summary>The last lines written, oldest first, for the crash report.</summary>
    public static string RecentLog
    {
        get
        {
            lock (sync)
                return string.Join(Environment.NewLine, recent.ToArray());
        }
    }

    public static string FrameworkVersion
    {
        get { return Environment.Version.ToString(); }
    }

    static string LogFilePath
    {
        get { return Path.Combine(Bootstrap.AppDataPath, "Log.txt"); }
    }

    public void WriteLine(string text)
    {
        string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text;
        // One lock covers the queue and the file append, so both keep the same line order when
        // several threads log.
        lock (sync)
        {
            recent.Enqueue(line);
            while (recent.Count > RecentCapacity)
                recent.Dequeue();

            // A failed write is ignored, so logging never throws to the caller; the line still
            // stays in the recent queue.
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                File.AppendAllText(LogFilePath, line + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
