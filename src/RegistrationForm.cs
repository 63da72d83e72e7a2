using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

/// <summary>
/// Dialog that asks for an e-mail address to register the game.
/// </summary>
public sealed class RegistrationForm : System.Windows.Forms.Form
{
    /// <summary>
    /// The components.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// The description label.
    /// </summary>
    private Label descriptionLabel;

    /// <summary>
    /// The e-mail text box.
    /// </summary>
    private TextBox emailTextBox;

    /// <summary>
    /// The note label.
    /// </summary>
    private Label noteLabel;

    /// <summary>
    /// The ok button.
    /// </summary>
    private ActionButton okButton;

    /// <summary>
    /// The exit button.
    /// </summary>
    private ActionButton exitButton;

    /// <summary>
    /// The e-mail label.
    /// </summary>
    private Label emailLabel;

    /// <summary>
    /// Initializes a new instance of the <see cref="RegistrationForm"/> class.
    /// </summary>
    public RegistrationForm()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Handles the Click event of the exitButton control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    void ExitButtonClick(object sender, EventArgs e)
    {
        // Application.Exit closes this form with CloseReason.ApplicationExitCall, which the
        // closing handler leaves alone.
        Application.Exit();
    }
    
    /// <summary>
    /// Handles the Click event of the okButton control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    void OkButtonClick(object sender, EventArgs e)
    {
        Regex emailRegex = new Regex("^[_a-zA-Z0-9-]+(\\.[_a-zA-Z0-9-]+)*@[a-zA-Z0-9-]+(\\.[a-zA-Z0-9-]+)*(\\.[a-zA-Z]{2,4})$");
               
        if(emailRegex.IsMatch(emailTextBox.Text))
        {            
            Regex entireregex = new Regex("@.*@");
            if(!entireregex.IsMatch(emailTextBox.Text))
            {                   
                // The address is saved before Close. The FormClosing handler then finds
                // RegisteredEmail set and does not exit the application.
                Doodle_Jump_PC.Properties.Settings.Default.RegisteredEmail = emailTextBox.Text;
                Doodle_Jump_PC.Properties.Settings.Default.Save();
                Close();
                return;
            }
            else
            {
                MessageBox.Show("Please enter only one e-mail address.");
                return;   
            }
        }
        // Reached for any text the pattern rejects, empty text included.
        MessageBox.Show("Please enter a valid e-mail address.");
    }
            
    /// <summary>
    /// Handles the FormClosing event of the RegistrationForm control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Forms.FormClosingEventArgs"/> instance containing the event data.</param>
    void RegFormPopupFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
        // Not again while Application.Exit closes the forms: Mono would call this handler without end.
        if (e.CloseReason != CloseReason.ApplicationExitCall && (Doodle_Jump_PC.Properties.Settings.Default.RegisteredEmail == null || Doodle_Jump_PC.Properties.Settings.Default.RegisteredEmail == string.Empty))
        {
            // Just should exit...if not submitted.
            Application.Exit();
        }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // components is never assigned in InitializeComponent, so the null check keeps this from
        // throwing.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and lays out the controls of the form.
    /// </summary>
    private void InitializeComponent()
    {
        this.descriptionLabel = new Label();
        this.emailTextBox = new TextBox();
        this.noteLabel = new Label();
        this.okButton = new ActionButton();
        this.exitButton = new ActionButton();
        this.emailLabel = new Label();
        this.SuspendLayout();
        // 
        // descriptionLabel
        // 
        this.descriptionLabel.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.descriptionLabel.Location = new Point(12, 9);
        this.descriptionLabel.Name = "descriptionLabel";
        this.descriptionLabel.Size = new Size(458, 50);
        this.descriptionLabel.TabIndex = 1;
        this.descriptionLabel.Text = "Please enter your e-mail address to register the game.";
        // 
        // emailTextBox
        // 
        this.emailTextBox.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        this.emailTextBox.Location = new Point(68, 70);
        this.emailTextBox.Name = "emailTextBox";
        this.emailTextBox.Size = new Size(402, 23);
        this.emailTextBox.TabIndex = 2;
        // 
        // noteLabel
        // 
        this.noteLabel.ForeColor = SystemColors.InactiveCaptionText;
        this.noteLabel.Location = new Point(12, 99);
        this.noteLabel.Name = "noteLabel";
        this.noteLabel.Size = new Size(214, 39);
        this.noteLabel.TabIndex = 3;
        this.noteLabel.Text = "Your e-mail address is only used for registration.";
        this.noteLabel.TextAlign = ContentAlignment.BottomLeft;
        // 
        // okButton
        // 
        this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.okButton.BorderColor = Color.Green;
        this.okButton.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.okButton.GlowColor = Color.Black;
        this.okButton.HoverColor = Color.Green;
        this.okButton.ImageAlign = ContentAlignment.MiddleRight;
        this.okButton.InnerColor = Color.Transparent;
        this.okButton.Location = new Point(364, 101);
        this.okButton.Margin = new Padding(10);
        this.okButton.Name = "okButton";
        this.okButton.PressedColor = Color.Green;
        this.okButton.Size = new Size(106, 37);
        this.okButton.TabIndex = 10;
        this.okButton.Text = "Register";
        this.okButton.TextImageRelation = TextImageRelation.ImageBeforeText;
        this.okButton.Click += new EventHandler(this.OkButtonClick);
        // 
        // exitButton
        // 
        this.exitButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.exitButton.BorderColor = Color.Red;
        this.exitButton.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        this.exitButton.HoverColor = Color.Red;
        this.exitButton.ImageAlign = ContentAlignment.MiddleRight;
        this.exitButton.InnerColor = Color.Transparent;
        this.exitButton.Location = new Point(248, 101);
        this.exitButton.Margin = new Padding(10);
        this.exitButton.Name = "exitButton";
        this.exitButton.PressedColor = Color.Red;
        this.exitButton.Size = new Size(106, 37);
        this.exitButton.TabIndex = 11;
        this.exitButton.Text = "Exit";
        this.exitButton.TextImageRelation = TextImageRelation.ImageBeforeText;
        this.exitButton.Click += new EventHandler(this.ExitButtonClick);
        // 
        // emailLabel
        // 
        this.emailLabel.AutoSize = true;
        this.emailLabel.Location = new Point(27, 75);
        this.emailLabel.Name = "emailLabel";
        this.emailLabel.Size = new Size(35, 13);
        this.emailLabel.TabIndex = 12;
        this.emailLabel.Text = "E-mail:";
        // 
        // RegistrationForm
        // 
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(482, 150);
        this.Controls.Add(this.emailLabel);
        this.Controls.Add(this.exitButton);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.noteLabel);
        this.Controls.Add(this.emailTextBox);
        this.Controls.Add(this.descriptionLabel);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "Register";
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Registration";
        this.TopMost = true;
        this.FormClosing += new FormClosingEventHandler(this.RegFormPopupFormClosing);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
