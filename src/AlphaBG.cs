using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The backdrop window behind the framed MainForm (Vista and newer): same size, kept under it and moved with it.
/// </summary>
public sealed class AlphaBG : Form
{
    [Flags]
    public enum Settings
    {
        FollowOwner = 1,
        /// <summary>
        /// Every flag together.
        /// </summary>
        All = FollowOwner
    }

    private readonly MainForm owner;

    public AlphaBG(Size size, MainForm owner, AlphaBG.Settings flags)
    {
        this.owner = owner;
        this.FormBorderStyle = FormBorderStyle.None;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.Manual;
        this.BackColor = Color.FromArgb(24, 24, 24);
        this.Size = size;
        this.Location = owner.Location;
        this.Text = owner.Text;

        // Shown is handled as well, so the backdrop also catches the owner's first placement.
        if ((flags & Settings.FollowOwner) != 0)
        {
            owner.LocationChanged += this.OwnerLocationChanged;
            owner.Shown += this.OwnerLocationChanged;
        }
        // Clicking the backdrop brings the framed window back above it.
        this.Activated += delegate(object sender, EventArgs e)
        {
            // Activation can arrive while the owner is closing or hidden.
            if (!this.owner.IsDisposed && this.owner.Visible)
                this.owner.Activate();
        };
    }

    private void OwnerLocationChanged(object sender, EventArgs e)
    {
        if (!this.IsDisposed && !this.owner.IsDisposed)
            this.Location = this.owner.Location;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Unhooked so the owner no longer calls into a disposed backdrop.
            this.owner.LocationChanged -= this.OwnerLocationChanged;
            this.owner.Shown -= this.OwnerLocationChanged;
        }
        base.Dispose(disposing);
    }
}
