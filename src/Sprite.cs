using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// A sprite drawn from a single texture.
/// </summary>
public sealed class Sprite
{
    #region Fields
    
    /// <summary>
    /// The sprite effects.
    /// </summary>
    public SpriteEffects Effects;
               
    /// <summary>
    /// The filename.
    /// </summary>
    private string filename;
    
    /// <summary>
    /// Custom data attached to the sprite.
    /// </summary>
    public object Tag;
    
    /// <summary>
    /// The destination rectangle.
    /// </summary>
    public Rectangle DrawBounds;
    
    /// <summary>
    /// The source rectangle.
    /// </summary>
    public Rectangle TextureBounds;

    /// <summary>
    /// The rotation
    /// </summary>
    public float Rotation;
    
    /// <summary>
    /// The position
    /// </summary>
    public Vector2 Position = new Vector2(0, 0);
    
    /// <summary>
    /// The location the sprite was last drawn at.
    /// </summary>
    public Vector2 PreviousPosition = new Vector2(0, 0);
    
    /// <summary>
    /// The scale
    /// </summary>
    public float Scale = 1;
    
    
    /// <summary>
    /// The texture.
    /// </summary>
    public Texture2D Texture;

    /// <summary>
    /// The contentmanager.
    /// </summary>
    private ContentManager content;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="Sprite"/> class.
    /// </summary>
    public Sprite()
    {
    }

    /// <summary>
    /// Loads the static sprite.
    /// </summary>
    /// <param name="contentManager">The contentmanager.</param>
    /// <param name="file">The file.</param>
    public void Load(ContentManager contentManager, string file)
    {
        filename = file;
        content = contentManager;
        // Any null result fails with a NullReferenceException on the next line, before any bounds
        // are set.
        Texture = Bootstrap.LoadContent<Texture2D>(contentManager, file);
        // DrawBounds is the scaled size, truncated toward zero, taken once at load: a 100x50
        // texture at Scale 1.5 gives 150x75. It is not refreshed when Scale changes later.
        DrawBounds = new Rectangle(0, 0, (int)(Texture.Width * Scale), (int)(Texture.Height * Scale));
        // Counts the current Position as already drawn, so DrawCore sees no move until a different
        // location is drawn.
        PreviousPosition = Position;
        // TextureBounds covers the whole texture in unscaled pixels, so Draw and DrawAt show the
        // full image by default.
        TextureBounds = new Rectangle(0, 0, Texture.Width, Texture.Height);
    }

    /// <summary>
    /// Loads the static sprite.
    /// </summary>
    /// <param name="texture">The texture.</param>
    public void SetTexture(Texture2D texture)
    {
        // The texture to draw.
        this.Texture = texture;

        // Calculate the scaled width and height.
        DrawBounds = new Rectangle(0, 0, (int)(Texture.Width * Scale), (int)(Texture.Height * Scale));

        // Remember the current position as the last drawn location.
        PreviousPosition = Position;

        // Set the source rectangle.
        TextureBounds = new Rectangle(0, 0, Texture.Width, Texture.Height);
    }
  
    /// <summary>
    /// Draws the sprite.
    /// </summary>
    /// <param name="spriteBatch">The spritebatch instance.</param>
    public void Draw(SpriteBatch spriteBatch)
    {
        // White leaves the texture colours untinted.
        DrawCore(spriteBatch, Position, TextureBounds, Color.White);
    }

    /// <summary>
    /// Draws the sprite.
    /// </summary>
    /// <param name="spriteBatch">The spritebatch instance.</param>
    /// <param name="location">The location where the sprite is to be drawn.</param>
    public void DrawAt(SpriteBatch spriteBatch, Vector2 location)
    {
        // Draws at location without changing Position, but PreviousPosition takes on location.
        DrawCore(spriteBatch, location, TextureBounds, Color.White);
    }
    
    /// <summary>
    /// Draws the sprite.
    /// </summary>
    /// <param name="spriteBatch">The spritebatch instance.</param>
    /// <param name="drawLocation">The draw location.</param>
    /// <param name="srcRect">The source rectangle (if only part of the texture is to be drawn).</param>
    public void DrawRegion(SpriteBatch spriteBatch, Vector2 drawLocation, Rectangle srcRect)
    {
        // srcRect is in texture pixels; Scale applies to it, and rotation turns about its top-left
        // corner.
        DrawCore(spriteBatch, drawLocation, srcRect, Color.White);
    }

    /// <summary>
    /// Draws the sprite.
    /// </summary>
    /// <param name="spriteBatch">The spritebatch instance.</param>
    /// <param name="drawLocation">The draw location.</param>
    /// <param name="srcRect">The source rectangle (if only part of the texture is to be drawn).</param>
    /// <param name="drawColor">The color in which the sprite is to be drawn.</param>
    public void DrawCore(SpriteBatch spriteBatch, Vector2 drawLocation, Rectangle srcRect, Color drawColor)
    {
        // Store the location so we know if it should be recalculated.
        if (PreviousPosition != drawLocation)
            PreviousPosition = drawLocation;

        // PreviousPosition is updated before this check, so it tracks the requested location even
        // when nothing is drawn because the texture is missing or disposed.
        if (Texture == null || Texture.IsDisposed)
            return;

        // Draw the sprite.
        spriteBatch.Draw(Texture, drawLocation, srcRect, drawColor, Rotation, Vector2.Zero, Scale, Effects, 0);
    }
}
