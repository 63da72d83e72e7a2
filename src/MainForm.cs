/*
 * Runs a borderless, skinned window around a 320 x 480 game view, with an exit button, a hint
 * label and a right-click menu. Its controls start hidden and appear on the first mouse move or on
 * the first intro timer tick, whichever comes first; controlsShown makes that happen once.
 * Dragging with the left button moves the form, and Bootstrap.Backdrop with it. The pressed and
 * hovered flags pick the exit button image, and every exit path saves settings through
 * Bootstrap.SaveSettings first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

public sealed class MainForm : Form
{
    public MainForm()
    {
        this.InitializeComponent();
        // On an OS major version below 6, the form is drawn with the classic frame image on black.
        if (Environment.OSVersion.Version.Major < 6)
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.BackgroundImage = DisplayInfo.ClassicFrame();
            this.BackColor = Color.Black;
        }
        this.gameView.Location = new Point(60, 83);
        // These stay hidden until MainForm_MouseMove or IntroTimer_Tick reveals them.
        foreach (Control control in this.Controls)
        {
            control.Visible = false;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls and wires their handlers. The menu does not open while cursorSteering is
    /// on. Reset asks before calling Reset and Reload. On Load, older OS versions grow the height
    /// by the caption height: Width 432 with client width 426 gives border 3, and Height 658 with
    /// client height 626 gives caption 658 - 626 - 6 = 26. The hint label then sits under the exit
    /// button, starting at its horizontal midpoint.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(MainForm));
        this.contextMenu = new ContextMenuStrip(this.components);
        this.exitMenuItem = new ToolStripMenuItem();
        this.separator1 = new ToolStripSeparator();
        this.openFolderMenuItem = new ToolStripMenuItem();
        this.separator2 = new ToolStripSeparator();
        this.resetSettingsMenuItem = new ToolStripMenuItem();
        this.skinMenuItem = new ToolStripMenuItem();
        this.separator3 = new ToolStripSeparator();
        this.helpMenuItem = new ToolStripMenuItem();
        this.websiteMenuItem = new ToolStripMenuItem();
        this.exitHintLabel = new Label();
        this.exitButton = new PictureBox();
        this.gameView = new PictureBox();
        this.introTimer = new Timer(this.components);
        this.supportMenuItem = new ToolStripMenuItem();
        this.contextMenu.SuspendLayout();
        ((ISupportInitialize)this.exitButton).BeginInit();
        ((ISupportInitialize)this.gameView).BeginInit();
        base.SuspendLayout();
        this.contextMenu.Items.AddRange(new ToolStripItem[]
        {
            this.exitMenuItem,
            this.separator1,
            this.openFolderMenuItem,
            this.separator2,
            this.resetSettingsMenuItem,
            this.skinMenuItem,
            this.separator3,
            this.supportMenuItem,
            this.helpMenuItem,
            this.websiteMenuItem
        });
        this.contextMenu.Name = StringTable.Get(351363100);
        this.contextMenu.Size = new Size(218, 176);
        this.contextMenu.Opening += delegate(object sender, CancelEventArgs e)
        {
            if (Doodle_Jump_PC.Properties.Settings.Default.cursorSteering)
            {
                e.Cancel = true;
            }
            if (Bootstrap.GetInstallPath().Contains(StringTable.Get(351366394)))
            {
                this.openFolderMenuItem.Text = StringTable.Get(351366286);
            }
        };
        this.exitMenuItem.Name = StringTable.Get(351363108);
        this.exitMenuItem.Size = new Size(217, 22);
        this.exitMenuItem.Text = StringTable.Get(351367112);
        this.exitMenuItem.Click += delegate(object sender, EventArgs e)
        {
            this.ConfirmExit();
        };
        this.separator1.Name = StringTable.Get(351367133);
        this.separator1.Size = new Size(214, 6);
        this.openFolderMenuItem.Name = StringTable.Get(351367139);
        this.openFolderMenuItem.Size = new Size(217, 22);
        this.openFolderMenuItem.Text = StringTable.Get(351367152);
        this.openFolderMenuItem.Click += delegate(object sender, EventArgs e)
        {
            try
            {
                Process process = new Process();
                process.StartInfo.FileName = Bootstrap.GetInstallPath();
                process.Start();
                process.Dispose();
            }
            catch
            {
            }
        };
        this.separator2.Name = StringTable.Get(351367062);
        this.separator2.Size = new Size(214, 6);
        this.resetSettingsMenuItem.Name = StringTable.Get(351367100);
        this.resetSettingsMenuItem.Size = new Size(217, 22);
        this.resetSettingsMenuItem.Text = StringTable.Get(351366996);
        this.resetSettingsMenuItem.Click += delegate(object sender, EventArgs e)
        {
            if (MessageBox.Show(StringTable.Get(351366650), StringTable.Get(351366584), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                Doodle_Jump_PC.Properties.Settings.Default.Reset();
                Doodle_Jump_PC.Properties.Settings.Default.Reload();
            }
        };
        this.skinMenuItem.Name = StringTable.Get(351367035);
        this.skinMenuItem.Size = new Size(217, 22);
        this.skinMenuItem.Text = StringTable.Get(351366931);
        this.skinMenuItem.Click += delegate(object sender, EventArgs e)
        {
            Doodle_Jump_PC.Properties.Settings.Default.iPhoneShow = !Doodle_Jump_PC.Properties.Settings.Default.iPhoneShow;
            Bootstrap.SaveSettings();
            Bootstrap.SwitchToGameHost(Doodle_Jump_PC.Properties.Settings.Default.iPhoneShow);
        };
        this.separator3.Name = StringTable.Get(351366970);
        this.separator3.Size = new Size(214, 6);
        this.helpMenuItem.Name = StringTable.Get(351366849);
        this.helpMenuItem.Size = new Size(217, 22);
        this.helpMenuItem.Text = StringTable.Get(351366899);
        this.helpMenuItem.Click += this.HelpMenuItem_Click;
        this.websiteMenuItem.Name = StringTable.Get(351366804);
        this.websiteMenuItem.Size = new Size(217, 22);
        this.websiteMenuItem.Text = StringTable.Get(351366723);
        this.websiteMenuItem.Click += this.WebsiteMenuItem_Click;
        this.exitHintLabel.AutoSize = true;
        this.exitHintLabel.BackColor = Color.White;
        this.exitHintLabel.BorderStyle = BorderStyle.FixedSingle;
        this.exitHintLabel.FlatStyle = FlatStyle.Flat;
        this.exitHintLabel.Font = new Font(StringTable.Get(351358241), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.exitHintLabel.ForeColor = Color.Black;
        this.exitHintLabel.Location = new Point(171, 598);
        this.exitHintLabel.Name = StringTable.Get(351358578);
        this.exitHintLabel.Size = new Size(107, 15);
        this.exitHintLabel.TabIndex = 3;
        this.exitHintLabel.Text = StringTable.Get(351366756);
        this.exitHintLabel.TextAlign = ContentAlignment.MiddleCenter;
        this.exitHintLabel.Visible = false;
        this.exitButton.BackColor = Color.DodgerBlue;
        this.exitButton.Image = DisplayInfo.ExitButtonNormal();
        this.exitButton.Location = new Point(171, 527);
        this.exitButton.Name = StringTable.Get(351366667);
        this.exitButton.Size = new Size(67, 68);
        this.exitButton.TabIndex = 2;
        this.exitButton.TabStop = false;
        this.exitButton.MouseLeave += this.ExitButton_MouseLeave;
        this.exitButton.Click += this.ExitButton_Click;
        this.exitButton.MouseDown += this.ExitButton_MouseDown;
        this.exitButton.MouseUp += delegate(object sender, MouseEventArgs e)
        {
            this.pressed = false;
            this.UpdateExitButtonImage();
        };
        this.exitButton.MouseEnter += this.ExitButton_MouseEnter;
        this.gameView.BackColor = Color.White;
        this.gameView.Image = DisplayInfo.GameViewSplash();
        this.gameView.Location = new Point(44, 12);
        this.gameView.Name = StringTable.Get(351366685);
        this.gameView.Size = new Size(320, 480);
        this.gameView.TabIndex = 0;
        this.gameView.TabStop = false;
        this.introTimer.Enabled = true;
        this.introTimer.Tick += this.IntroTimer_Tick;
        this.supportMenuItem.Name = StringTable.Get(351366703);
        this.supportMenuItem.Size = new Size(217, 22);
        this.supportMenuItem.Text = StringTable.Get(351366710);
        this.supportMenuItem.Click += delegate(object sender, EventArgs e)
        {
            Help.ShowHelp(null, StringTable.Get(351366290) + Encoder.GetHelpQuery());
        };
        base.AutoScaleDimensions = new SizeF(6f, 13f);
        // The skin is laid out in pixels (the game view is the 320 x 480 back buffer): no scaling by the font
        base.AutoScaleMode = AutoScaleMode.None;
        base.ClientSize = new Size(426, 626);
        base.ContextMenuStrip = this.contextMenu;
        base.Controls.Add(this.exitHintLabel);
        base.Controls.Add(this.exitButton);
        base.Controls.Add(this.gameView);
        this.FormBorderStyle = FormBorderStyle.None;
        base.Icon = (Icon)componentResourceManager.GetObject(StringTable.Get(351366617));
        base.Name = StringTable.Get(351366632);
        this.Text = StringTable.Get(351364673);
        base.Load += delegate(object sender, EventArgs e)
        {
            if (Environment.OSVersion.Version.Major >= 6)
            {
                this.exitButton.Left = 196;
                this.exitButton.Top = 641;
            }
            else
            {
                this.exitButton.Left = 162;
                this.exitButton.Top = 618;
                int borderWidth = (base.Width - base.ClientSize.Width) / 2;
                int captionHeight = base.Height - base.ClientSize.Height - 2 * borderWidth;
                base.Height += captionHeight;
            }
            this.exitHintLabel.Left = (this.exitButton.Right + this.exitButton.Left) / 2;
            this.exitHintLabel.Top = this.exitButton.Bottom;
            this.defaultCursor = new Cursor(this.CreateOffsetBitmap(DisplayInfo.CursorArrow(), new Point(3, 3)).GetHicon());
            this.dragCursor = new Cursor(this.CreateOffsetBitmap(DisplayInfo.CursorGrab(), new Point(3, 3)).GetHicon());
            this.handCursor = new Cursor(this.CreateOffsetBitmap(DisplayInfo.CursorHand(), new Point(3, 3)).GetHicon());
            base.Cursor = this.defaultCursor;
            this.exitButton.Cursor = this.handCursor;
            foreach (Control control in this.Controls)
            {
                control.Visible = false;
            }
        };
        this.MouseUp += this.MainForm_MouseUp;
        this.MouseDown += this.MainForm_MouseDown;
        this.FormClosing += delegate(object sender, FormClosingEventArgs e)
        {
            Bootstrap.SaveSettings();
            // Not again while Application.Exit closes the forms: Mono would call this handler without end.
            if (e.CloseReason != CloseReason.ApplicationExitCall)
            {
                Application.Exit();
            }
        };
        this.MouseMove += this.MainForm_MouseMove;
        this.contextMenu.ResumeLayout(false);
        ((ISupportInitialize)this.exitButton).EndInit();
        ((ISupportInitialize)this.gameView).EndInit();
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    /// <summary>
    /// Checks IsHandleCreated first because reading Handle would create the handle, so the caller
    /// gets IntPtr.Zero until then.
    /// </summary>
    public IntPtr GetGameViewHandle()
    {
        if (!this.gameView.IsHandleCreated)
        {
            return IntPtr.Zero;
        }
        return this.gameView.Handle;
    }

    public PictureBox GetGameView()
    {
        return this.gameView;
    }

    private void HelpMenuItem_Click(object sender, EventArgs e)
    {
        Help.ShowHelp(null, StringTable.Get(351366476) + Encoder.GetHelpQuery());
    }

    private void WebsiteMenuItem_Click(object sender, EventArgs e)
    {
        Help.ShowHelp(null, StringTable.Get(351366512) + Encoder.GetHelpQuery());
    }

    private void ExitButton_Click(object sender, EventArgs e)
    {
        this.ConfirmExit();
    }

    /// <summary>
    /// Settings are saved before the question, so they are kept even on No. On Yes, FirstRun is
    /// cleared and saved again before Bootstrap.FramedForm is disposed.
    /// </summary>
    private void ConfirmExit()
    {
        Bootstrap.SaveSettings();
        if (MessageBox.Show(StringTable.Get(351366350), StringTable.Get(351366584), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            Doodle_Jump_PC.Properties.Settings.Default.FirstRun = false;
            Bootstrap.SaveSettings();
            Bootstrap.FramedForm.Dispose();
            Application.Exit();
        }
    }

    /// <summary>
    /// Pads the image with transparent pixels to the upper left. A 32 x 32 source with hotspot (3,
    /// 3) gives a 61 x 61 canvas with the source drawn at (29, 29).
    /// </summary>
    public Bitmap CreateOffsetBitmap(Bitmap source, Point hotspot)
    {
        int x = hotspot.X;
        int y = hotspot.Y;
        Bitmap bitmap = new Bitmap(source.Width * 2 - x, source.Height * 2 - y);
        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.Clear(Color.FromArgb(0, 0, 0, 0));
        graphics.DrawImage(source, source.Width - x, source.Height - y, source.Width, source.Height);
        graphics.Dispose();
        return bitmap;
    }

    /// <summary>
    /// Any button shows the drag cursor, but only the left button arms dragging. The offset is in
    /// client coordinates.
    /// </summary>
    private void MainForm_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            this.dragging = true;
            this.dragOffset = new Point(e.X, e.Y);
        }
        else
        {
            this.dragging = false;
        }
        this.Cursor = this.dragCursor;
    }

    /// <summary>
    /// Keeps the grabbed point under the pointer: a grab at (10, 20) with the pointer at screen
    /// (500, 300) puts the form at (490, 280).
    /// </summary>
    private void MainForm_MouseMove(object sender, MouseEventArgs e)
    {
        if (this.dragging)
        {
            Point location = base.PointToScreen(new Point(e.X, e.Y));
            location.Offset(-this.dragOffset.X, -this.dragOffset.Y);
            base.Location = location;
            if (Bootstrap.Backdrop != null)
            {
                Bootstrap.Backdrop.Location = location;
            }
        }
        if (!this.controlsShown)
        {
            this.controlsShown = true;
            foreach (Control control in this.Controls)
            {
                control.Visible = true;
            }
            // The hint appears only while the pointer is over the exit button.
            this.exitHintLabel.Visible = false;
        }
    }

    private void MainForm_MouseUp(object sender, MouseEventArgs e)
    {
        this.dragging = false;
        this.Cursor = this.defaultCursor;
    }

    private void ExitButton_MouseDown(object sender, MouseEventArgs e)
    {
        this.pressed = true;
        this.UpdateExitButtonImage();
    }

    private void ExitButton_MouseLeave(object sender, EventArgs e)
    {
        this.exitHintLabel.Visible = false;
        this.pressed = false;
        this.hovered = false;
        this.UpdateExitButtonImage();
    }

    private void ExitButton_MouseEnter(object sender, EventArgs e)
    {
        this.exitHintLabel.Visible = true;
        this.exitButton.Image = DisplayInfo.ExitButtonHover();
        this.hovered = true;
        this.UpdateExitButtonImage();
    }

    /// <summary>
    /// A press outranks hover.
    /// </summary>
    private void UpdateExitButtonImage()
    {
        Image image;
        if (this.pressed)
        {
            image = DisplayInfo.ExitButtonPressed();
        }
        else if (this.hovered)
        {
            image = DisplayInfo.ExitButtonHover();
        }
        else
        {
            image = DisplayInfo.ExitButtonNormal();
        }
        this.exitButton.Image = image;
    }

    /// <summary>
    /// Turned off first, so the sequence runs once. Each DoEvents lets the previous state paint
    /// before the next one, and the button ends with hovered false and the normal image.
    /// </summary>
    private void IntroTimer_Tick(object sender, EventArgs e)
    {
        this.introTimer.Enabled = false;
        if (!this.controlsShown)
        {
            this.controlsShown = true;
            foreach (Control control in this.Controls)
            {
                control.Visible = true;
            }
            this.exitHintLabel.Visible = false;
        }
        this.exitHintLabel.Visible = true;
        Application.DoEvents();
        this.exitHintLabel.Visible = false;
        this.exitButton.Image = DisplayInfo.ExitButtonHover();
        this.hovered = true;
        this.UpdateExitButtonImage();
        Application.DoEvents();
        this.exitButton.Image = DisplayInfo.ExitButtonPressed();
        this.hovered = true;
        this.UpdateExitButtonImage();
        Application.DoEvents();
        this.exitButton.Image = DisplayInfo.ExitButtonNormal();
        this.hovered = false;
        this.UpdateExitButtonImage();
        Application.DoEvents();
    }

    private IContainer components;

    private PictureBox gameView;

    private ContextMenuStrip contextMenu;

    private ToolStripMenuItem exitMenuItem;

    private ToolStripSeparator separator1;

    private ToolStripMenuItem openFolderMenuItem;

    private ToolStripSeparator separator2;

    private ToolStripMenuItem resetSettingsMenuItem;

    private ToolStripMenuItem skinMenuItem;

    private ToolStripSeparator separator3;

    private ToolStripMenuItem helpMenuItem;

    private ToolStripMenuItem websiteMenuItem;

    private Label exitHintLabel;

    private PictureBox exitButton;

    private Timer introTimer;

    private ToolStripMenuItem supportMenuItem;

    private bool pressed = false;

    private bool hovered = false;

    /// <summary>
    /// Set by whichever of MouseMove or the intro tick comes first, so the reveal happens only
    /// once.
    /// </summary>
    private bool controlsShown = false;

    private Cursor defaultCursor;

    private Cursor dragCursor;

    private Cursor handCursor;

    private bool dragging = false;

    /// <summary>
    /// Pointer position in client coordinates at the moment the left button went down.
    /// </summary>
    private Point dragOffset;
}
