using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DemoBaseXNA.DrawingSystem
{
    /// <summary>
    /// Draws straight lines of a given thickness and colour with a sprite batch.
    /// </summary>
    public class LineBrush
    {
        private Texture2D lineTexture;
        private int thickness;
        private Color color;

        public LineBrush(int thickness, Color color)
        {
            this.thickness = thickness;
            this.color = color;
        }

        public void Load(GraphicsDevice graphicsDevice)
        {
            // The pixels are white so that the colour passed to Draw tints them. The texture is 2
            // wide and thickness high.
            lineTexture = new Texture2D(graphicsDevice, 2, thickness, 1, TextureUsage.None, SurfaceFormat.Color);
            Color[] data = new Color[2 * thickness];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Color.White;
            }
            lineTexture.SetData(data);
        }

        /// <summary>
        /// Draws the line from start to end; it must be called between Begin and End.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 startPoint, Vector2 endPoint)
        {
            Vector2 difference = endPoint - startPoint;
            // Equal start and end points give a width of 0, so nothing shows.
            float length = (float)Math.Sqrt(difference.X * difference.X + difference.Y * difference.Y);
            float rotation = (float)Math.Atan2(difference.Y, difference.X);

            // The width is the rounded length, so the texture is stretched along the line. The
            // origin (0, thickness / 2) centres the line's thickness on startPoint. Example: (0,0)
            // to (3,4) gives length 5 at about 0.93 rad.
            spriteBatch.Draw(lineTexture, new Rectangle((int)startPoint.X, (int)startPoint.Y, (int)Math.Round(length), thickness), null, color,
                rotation, new Vector2(0, thickness / 2f), SpriteEffects.None, 0);
        }
    }
}
