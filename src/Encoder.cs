using System;
using System.IO;
using System.Net;
using System.Xml;

/// <summary>
/// Version, online and small text helpers. Stays in the global namespace: Main_PC.cs has "using System.Text;".
/// </summary>
public static class Encoder
{
    /// <summary>The running version (the assembly's version).</summary>
    public static Version CurrentVersion
    {
        get { return typeof(Encoder).Assembly.GetName().Version; }
    }

    public static string GetVersion()
    {
        return CurrentVersion.ToString();
    }

    /// <summary>Query string appended to the support, help and website addresses.</summary>
    public static string GetHelpQuery()
    {
        return "?version=" + Uri.EscapeDataString(GetVersion());
    }

    public static string GetThemeName()
    {
        return Enum.GetName(typeof(Themes), Bootstrap.GetTheme());
    }

    /// <summary>Downloads the update-info XML from Bootstrap.UpdateUrl; throws when it cannot be had.</summary>
    public static string GetUpdateXml()
    {
        return Download(Bootstrap.UpdateUrl);
    }

    /// <summary>Inner text of the first element of that name, or "" when there is none.</summary>
    public static string GetXmlElement(string xml, string element)
    {
        if (string.IsNullOrEmpty(xml))
            return string.Empty;

        XmlDocument document = new XmlDocument();
        // Only null or empty input returns early. Malformed XML makes LoadXml throw to the caller.
        document.LoadXml(xml);
        XmlNodeList nodes = document.GetElementsByTagName(element);
        // When the tag repeats, only the first match counts, with surrounding whitespace trimmed.
        return nodes.Count > 0 ? nodes[0].InnerText.Trim() : string.Empty;
    }

    /// <summary>HTTP GET of the address; returns the reply body, "" on any error.</summary>
    public static string TryDownload(string url)
    {
        try
        {
            return Download(url);
        }
        catch
        {
            return string.Empty;
        }
    }

    static string Download(string url)
    {
        WebRequest request = WebRequest.Create(url);
        // Ten-second timeout in milliseconds. A slow or dead host throws here, and TryDownload
        // turns that into "".
        request.Timeout = 10000;
        using (WebResponse response = request.GetResponse())
        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            return reader.ReadToEnd();
    }
}
