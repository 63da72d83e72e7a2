/*
 * Keeps a global list of named physics shapes, runs an enemy that carries the avatar upward, and
 * shows a topmost window with an embedded web page. GeomRegistry is a static list searched
 * linearly by name. While ChasingEnemy.IsFlying is set, Update drives the avatar's vertical
 * velocity along a curve for three seconds and Draw pins the body to the avatar and animates it;
 * afterwards the body tumbles until it leaves the screen. LoadingForm substitutes the url and
 * version into its message, paints a gradient with a soft outline around the browser, and loads a
 * page when shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

internal sealed class GeomRegistry {
	/// <summary>
	/// AddGeom does not check for duplicates, so one name can appear several times; lookup and
	/// removal act on the first match in insertion order.
	/// </summary>
	public static List<KeyValuePair<string, Geom>> NamedGeoms = new List<KeyValuePair<string, Geom>>();
	/// <summary>
	/// Returns the Geom of the first entry with this name, or null when nothing matches.
	/// </summary>
	public static Geom FindGeom(string name) {
		KeyValuePair<string, Geom> entry = GeomRegistry.NamedGeoms.Find(delegate(KeyValuePair<string, Geom> kvp) { return kvp.Key == name; });
		if (entry.Key != string.Empty) {
			return entry.Value;
		}
		else {
			return null;
		}
	}
	/// <summary>
	/// Removes only the first entry with this name; a missing name leaves the list unchanged.
	/// </summary>
	public static void RemoveGeom(string name) {
		KeyValuePair<string, Geom> entry = GeomRegistry.NamedGeoms.Find(delegate(KeyValuePair<string, Geom> kvp) { return kvp.Key == name; });
		if (entry.Key != string.Empty) {
			GeomRegistry.NamedGeoms.Remove(entry);
		}
	}
	public static void AddGeom(string name, Geom value) {
		GeomRegistry.NamedGeoms.Add(new KeyValuePair<string, Geom>(name, value));
	}
}
public sealed class ChasingEnemy {
	public bool IsFlying,
	IsSpawned,
	FacingLeft;
	public int StepCount;
	public int TickCount;
	public float StartY;
	public float StartTime;
	public int AnimFrame;
	public Vector2 Anchor;
	Microsoft.Xna.Framework.Rectangle[] frames;
	public Body Body;
	public CharacterAnimation Animator;
	Texture2D texture;
	int loopStartFrame;
	int loopEndFrame;
	ContentManager content;
	/// <summary>
	/// Splits the texture into ten equal columns; frames 3 to 8 form the looping flight cycle and
	/// frame 9 is the tumbling frame.
	/// </summary>
	public ChasingEnemy(ContentManager content) {
		this.content = content;
		this.LoadContent();
		this.frames = new Microsoft.Xna.Framework.Rectangle[10];
		int w = this.texture.Width / this.frames.Length;
		for (int i = 0; i < this.frames.Length; i++) {
			this.frames[i] = new Microsoft.Xna.Framework.Rectangle(i * w, 0, w, this.texture.Height);
		}
		this.loopStartFrame = 3;
		this.loopEndFrame = 8;
	}
	public void Spawn() {
		if (this.Body != null) {
			this.Body.Dispose();
		}
		this.Animator.Play();
		// Update and Draw measure flight time from this moment.
		this.StartTime = GameplayScreen.Instance.elapsedTime;
		this.StartY = GameplayScreen.Instance.highestPointBody.Position.Y;
		this.Body = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(2, 20, 1);
		Bootstrap.Physics.Add(this.Body);
		this.IsSpawned = true;
	}
	public void Despawn() {
		this.IsSpawned = false;
		this.Body.Dispose();
		Bootstrap.Physics.Remove(this.Body);
	}
	public void LoadContent() {
		this.Animator = new CharacterAnimation(this.content, StringTable.Get(351357262));
		this.texture = Bootstrap.LoadContent<Texture2D>(this.content, GameplayScreen.ResolveAssetPath(StringTable.Get(351357262)));
	}
	public void Draw(SpriteBatch spriteBatch) {
		if (this.Body != null) {
			if (!this.IsFlying) {
				Vector2 screenPosition = GameplayScreen.Instance.CameraView.ToScreen(this.Body.Position) + new Vector2(10, 15);
				// Off screen vertically ends the tumble: the body is despawned once and drawing
				// stops.
				if (screenPosition.Y < 0 || screenPosition.Y > 480) {
					if (!this.Body.IsDisposed) {
						this.Despawn();
					}
					return;
				}
				if (this.IsSpawned) {
					if (this.FacingLeft) {
						spriteBatch.Draw(this.texture, screenPosition, this.frames[9], Microsoft.Xna.Framework.Graphics.Color.White, this.Body.Rotation, Vector2.Zero, 1, SpriteEffects.None, 0);
						this.Body.ApplyTorque(190);
					}
					else {
						spriteBatch.Draw(this.texture, screenPosition, this.frames[9], Microsoft.Xna.Framework.Graphics.Color.White, this.Body.Rotation, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0);
						this.Body.ApplyTorque(-190);
					}
				}
			}
			else {
				this.Body.Position = GameplayScreen.Instance.Avatar.PhysicsBody().Position;
				this.Body.LinearVelocity = Vector2.Zero;
				// During the first 0.3 s the frame follows time: 0.05 s gives -5, clamped to 0;
				// 0.15 s gives 5; from 0.19 s the value passes 8 and wraps to 3. After that it
				// steps once per draw through 3 to 8.
				if (GameplayScreen.Instance.elapsedTime - this.StartTime < 0.3f) {
					this.AnimFrame = (int)((GameplayScreen.Instance.elapsedTime - this.StartTime) * 100 - 10);
					if (this.AnimFrame < 0) {
						this.AnimFrame = 0;
					}
				}
				else {
					this.AnimFrame++;
				}
				if (this.AnimFrame > this.loopEndFrame) {
					this.AnimFrame = this.loopStartFrame;
				}
				if (GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.X > 0) {
					this.FacingLeft = false;
					// The draw offset depends on facing; the right-facing case also subtracts the
					// avatar's origin x.
					Vector2 position = GameplayScreen.Instance.Avatar.DrawPosition - new Vector2(GameplayScreen.Instance.Avatar.OriginX() + 7, 15);
					spriteBatch.Draw(this.texture, position, this.frames[this.AnimFrame], Microsoft.Xna.Framework.Graphics.Color.White, 0, Vector2.Zero, 1, SpriteEffects.FlipHorizontally, 0);
				}
				else {
					this.FacingLeft = true;
					Vector2 position = GameplayScreen.Instance.Avatar.DrawPosition - new Vector2(-5, 15);
					spriteBatch.Draw(this.texture, position, this.frames[this.AnimFrame], Microsoft.Xna.Framework.Graphics.Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
				}
			}
		}
	}
	public void Update() {
		// The animator follows the pause state on every call, even when not flying.
		if (GameplayScreen.Instance.isPaused) {
			this.Animator.Pause();
		}
		else {
			this.Animator.Resume();
		}
		if (this.IsFlying && !GameplayScreen.Instance.isPaused) {
			if (GameplayScreen.Instance.elapsedTime - this.StartTime < 3) {
				// Vertical velocity follows -750·t·(3-t) for 3 s: zero at start, -1687.5 at t =
				// 1.5, back near zero at t = 3, so the avatar rises and eases off.
				GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity = new Vector2(GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity.X, -(750 * ((GameplayScreen.Instance.elapsedTime - this.StartTime) * (3 - (GameplayScreen.Instance.elapsedTime - this.StartTime)))));
			}
			else {
				// Flight ends by clearing IsFlying and keeping 80% of the avatar's velocity.
				this.IsFlying = false;
				GameplayScreen.Instance.Avatar.PhysicsBody().LinearVelocity *= 0.8f;
			}
		}
	}
}
public sealed class LoadingForm : Form {
	string url,
	version;
	IContainer components;
	private PictureBox pictureBox;
	private Label titleLabel;
	private Label messageLabel;
	private Label captionLabel;
	private WebBrowser browser;
	private ActionButton closeButton,
	helpButton;
	private ProgressBar progressBar;
	public LoadingForm(string url) {
		this.InitializeComponent();
		this.url = url;
		this.version = Encoder.GetVersion();
		this.messageLabel.Text = this.messageLabel.Text.Replace(StringTable.Get(351357864), url).Replace(StringTable.Get(351357880), this.version);
	}
	/// <summary>
	/// Adds a class-style bit when Bootstrap.ShouldExit is set; CreateParams is read when the
	/// window handle is created, so later changes to the flag do not affect an existing window.
	/// </summary>
	protected override CreateParams CreateParams {
		get {
			CreateParams cp = base.CreateParams;
			if (Bootstrap.ShouldExit) {
				cp.ClassStyle = cp.ClassStyle | 512;
			}
			return cp;
		}
	}
	/// <summary>
	/// Fills the form with a vertical gradient, then draws the browser outline into a bitmap a
	/// quarter of the client size and stretches it back over the client area with bicubic
	/// interpolation, softening the line into a glow. The matrix scales by 0.25 and shifts a
	/// quarter unit: browser left 87 maps to 21.5; a 499 by 282 client gives a 124 by 70 bitmap.
	/// </summary>
	void OnFormPaint(object sender, PaintEventArgs e) {
		Rectangle rectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
		Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(
			rectangle,
			Color.FromArgb(220, 220, 220),
			Color.FromArgb(255, 255, 255),
			System.Drawing.Drawing2D.LinearGradientMode.Vertical
		);
		e.Graphics.FillRectangle(brush, rectangle);
		brush.Dispose();
		Rectangle rect = new Rectangle(
			browser.Left,
			browser.Top,
			browser.Width,
			browser.Height
		);

		Bitmap immagineIntermedia = new Bitmap(this.ClientSize.Width / 4, (this.ClientSize.Height / 4));
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		path.AddRectangle(rect);
		Graphics g2 = Graphics.FromImage(immagineIntermedia);
		System.Drawing.Drawing2D.Matrix gmt = new System.Drawing.Drawing2D.Matrix(
			0.25f, 0, 0, 0.25f, -0.25f, -0.25f
		);
		g2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		g2.Transform = gmt;
		Pen pen = new Pen(Color.FromArgb(80, 152, 237), 3);
		g2.DrawPath(pen, path);
		g2.Dispose();
		pen.Dispose();
		gmt.Dispose();

		e.Graphics.ResetTransform();
		e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
		e.Graphics.DrawImage(immagineIntermedia, this.ClientRectangle, 0, 0, immagineIntermedia.Width, immagineIntermedia.Height, GraphicsUnit.Pixel);

		path.Dispose();
		immagineIntermedia.Dispose();
	}
	void OnBrowserNavigating(object sender, WebBrowserNavigatingEventArgs e) {
		this.progressBar.Visible = true;
	}
	/// <summary>
	/// While Bootstrap.ShouldExit is set, the button shows a message instead of closing the form.
	/// </summary>
	void OnCloseClick(object sender, EventArgs e) {
		if (Bootstrap.ShouldExit) {
			MessageBox.Show(StringTable.Get(351357750));
		}
		else {
			this.Close();
		}
	}
	protected override void Dispose(bool disposing) {
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}
	/// <summary>
	/// The progress bar appears on each navigation and hides when a document completes; Load and
	/// Resize center it horizontally under the browser, and Resize also repaints because the
	/// painted outline depends on the form size.
	/// </summary>
	void InitializeComponent() {
		this.titleLabel = new Label();
		this.messageLabel = new Label();
		this.captionLabel = new Label();
		this.pictureBox = new PictureBox();
		this.progressBar = new ProgressBar();
		this.helpButton = new ActionButton();
		this.closeButton = new ActionButton();
		this.browser = new WebBrowser();
		((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
		this.SuspendLayout();
		//
		// label1
		//
		this.titleLabel.AutoSize = true;
		this.titleLabel.BackColor = Color.Transparent;
		this.titleLabel.Font = new Font(StringTable.Get(351357896), 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
		this.titleLabel.Location = new Point(82, 12);
		this.titleLabel.Name = StringTable.Get(351358578);
		this.titleLabel.Size = new Size(296, 17);
		this.titleLabel.TabIndex = 1;
		this.titleLabel.Text = StringTable.Get(351357654);
		//
		// label2
		//
		this.messageLabel.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
		this.messageLabel.BackColor = Color.Transparent;
		this.messageLabel.Font = new Font(StringTable.Get(351357896), 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		this.messageLabel.Location = new Point(82, 43);
		this.messageLabel.Name = StringTable.Get(351357570);
		this.messageLabel.Size = new Size(390, 33);
		this.messageLabel.TabIndex = 2;
		this.messageLabel.Text = StringTable.Get(351357613);
		//
		// label3
		//
		this.captionLabel.AutoSize = true;
		this.captionLabel.BackColor = Color.Transparent;
		this.captionLabel.Font = new Font(StringTable.Get(351357896), 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
		this.captionLabel.Location = new Point(82, 87);
		this.captionLabel.Name = StringTable.Get(351358483);
		this.captionLabel.Size = new Size(89, 15);
		this.captionLabel.TabIndex = 3;
		this.captionLabel.Text = StringTable.Get(351357471);
		//
		// pictureBox1
		//
		this.pictureBox.BackColor = Color.Transparent;
		this.pictureBox.Image = DisplayInfo.UpdateIcon();
		this.pictureBox.Location = new Point(12, 12);
		this.pictureBox.Name = StringTable.Get(351358227);
		this.pictureBox.Size = new Size(64, 64);
		this.pictureBox.TabIndex = 0;
		this.pictureBox.TabStop = false;
		//
		// progressBar1
		//
		this.progressBar.Anchor = AnchorStyles.None;
		this.progressBar.Location = new Point(192, 179);
		this.progressBar.MarqueeAnimationSpeed = 10;
		this.progressBar.Name = StringTable.Get(351357482);
		this.progressBar.Size = new Size(150, 20);
		this.progressBar.Style = ProgressBarStyle.Marquee;
		this.progressBar.TabIndex = 11;
		this.progressBar.Value = 50;
		//
		// button4
		//
		this.helpButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
		this.helpButton.SetBorderColor(Color.Green);
		this.helpButton.Font = new Font(StringTable.Get(351357896), 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
		this.helpButton.SetGlowColor(Color.Black);
		this.helpButton.SetHoverColor(Color.Green);
		this.helpButton.Image = DisplayInfo.HelpIcon();
		this.helpButton.ImageAlign = ContentAlignment.MiddleRight;
		this.helpButton.SetInnerColor(Color.Transparent);
		this.helpButton.Location = new Point(303, 233);
		this.helpButton.Margin = new Padding(10);
		this.helpButton.Name = StringTable.Get(351357495);
		this.helpButton.SetPressedColor(Color.Green);
		this.helpButton.Size = new Size(182, 37);
		this.helpButton.TabIndex = 9;
		this.helpButton.Text = StringTable.Get(351357380);
		this.helpButton.TextImageRelation = TextImageRelation.ImageBeforeText;
		this.helpButton.Click += delegate(object sender, EventArgs e) {
			Help.ShowHelp(null, StringTable.Get(351357697) + Encoder.GetVersion());
		};
		//
		// button3
		//
		this.closeButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
		this.closeButton.SetBorderColor(Color.FromArgb(192, 0, 0));
		this.closeButton.Font = new Font(StringTable.Get(351357896), 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
		this.closeButton.SetHoverColor(Color.FromArgb(192, 0, 0));
		this.closeButton.SetInnerColor(Color.Transparent);
		this.closeButton.Location = new Point(160, 233);
		this.closeButton.Name = StringTable.Get(351357417);
		this.closeButton.SetPressedColor(Color.FromArgb(192, 0, 0));
		this.closeButton.Size = new Size(130, 37);
		this.closeButton.TabIndex = 8;
		this.closeButton.Text = StringTable.Get(351357433);
		this.closeButton.Click += this.OnCloseClick;
		//
		// webBrowser1
		//
		this.browser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.browser.IsWebBrowserContextMenuEnabled = false;
		this.browser.Location = new Point(87, 112);
		this.browser.Margin = new Padding(10);
		this.browser.MinimumSize = new Size(20, 20);
		this.browser.Name = StringTable.Get(351357315);
		this.browser.ScriptErrorsSuppressed = true;
		this.browser.Size = new Size(400, 101);
		this.browser.TabIndex = 7;
		this.browser.Navigating += this.OnBrowserNavigating;
		this.browser.DocumentCompleted += delegate(object sender, WebBrowserDocumentCompletedEventArgs e) {
			this.progressBar.Visible = false;
		};
		//
		// Form1
		//
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.BackColor = Color.White;
		this.ClientSize = new Size(499, 282);
		this.Controls.Add(this.progressBar);
		this.Controls.Add(this.helpButton);
		this.Controls.Add(this.closeButton);
		this.Controls.Add(this.browser);
		this.Controls.Add(this.captionLabel);
		this.Controls.Add(this.messageLabel);
		this.Controls.Add(this.titleLabel);
		this.Controls.Add(this.pictureBox);
		this.DoubleBuffered = true;
		this.Font = new Font(StringTable.Get(351357896), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		this.MinimumSize = new Size(490, 300);
		this.Name = StringTable.Get(351357329);
		this.SizeGripStyle = SizeGripStyle.Show;
		this.Text = StringTable.Get(351357344);
		this.TopMost = true;
		this.Load += delegate(object sender, EventArgs e) {
			Icon = Icon.ExtractAssociatedIcon(Bootstrap.GetExecutablePath());
			this.browser.Navigate(StringTable.Get(351357761));
			this.progressBar.Left = (this.browser.Right + this.browser.Left) / 2 - this.progressBar.Width / 2;
		};
		this.Paint += this.OnFormPaint;
		this.Resize += delegate(object sender, EventArgs e) {
			this.progressBar.Left = (this.browser.Right + this.browser.Left) / 2 - this.progressBar.Width / 2;
			this.Invalidate();
		};
		((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
