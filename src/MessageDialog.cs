using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// The crash-report dialog: the exception details and the recent log in a read-only text box.
/// </summary>
public sealed class MessageDialog : Form
{
    private TextBox detailsBox;
    private Button closeButton;

    public MessageDialog(string text, string caption)
    {
        this.InitializeComponent();
        this.Text = caption;
        this.detailsBox.Text = text;
        // Caret at the start with nothing selected, so the view opens at the top.
        this.detailsBox.Select(0, 0);
    }

    /// <summary>An id of this machine and user (MD5 of both names, hex).</summary>
    public static string GetIdentifier()
    {
        using (MD5 md5 = MD5.Create())
        {
            // The separator keeps pairs like "ab"+"c" and "a"+"bc" from hashing alike.
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserName));
            StringBuilder hex = new StringBuilder();
            foreach (byte b in hash)
                hex.Append(b.ToString("x2"));
            return hex.ToString();
        }
    }

    /// <summary>HTTP GET of url + query; returns the reply body, "" on any error.</summary>
    public static string TryDownload(string url, string query)
    {
        // Joined without a separator, so query must carry its own "?".
        return Encoder.TryDownload(url + query);
    }

    private void InitializeComponent()
    {
        this.detailsBox = new TextBox();
        this.closeButton = new Button();
        this.SuspendLayout();

        this.detailsBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.detailsBox.Font = new Font(FontFamily.GenericMonospace, 8.25F);
        this.detailsBox.Location = new Point(12, 12);
        this.detailsBox.Multiline = true;
        this.detailsBox.Name = "detailsBox";
        this.detailsBox.ReadOnly = true;
        this.detailsBox.ScrollBars = ScrollBars.Both;
        this.detailsBox.Size = new Size(560, 380);
        this.detailsBox.TabIndex = 1;
        this.detailsBox.WordWrap = false;

        this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.closeButton.DialogResult = DialogResult.OK;
        this.closeButton.Location = new Point(472, 402);
        this.closeButton.Name = "closeButton";
        this.closeButton.Size = new Size(100, 28);
        this.closeButton.TabIndex = 0;
        this.closeButton.Text = "OK";

        this.AcceptButton = this.closeButton;
        this.CancelButton = this.closeButton;
        this.ClientSize = new Size(584, 442);
        this.Controls.Add(this.detailsBox);
        this.Controls.Add(this.closeButton);
        this.MinimizeBox = false;
        this.Name = "MessageDialog";
        this.ShowInTaskbar = true;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
