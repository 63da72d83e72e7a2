using System.Windows.Forms;

/// <summary>
/// The release-notes browser of the update dialog (LoadingForm).
/// </summary>
public class EmbeddedBrowser : WebBrowser
{
}
