using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DemoBaseXNA
{
    /// <summary>
    /// The fonts the screens share, loaded once by the screen manager.
    /// </summary>
    public class SpriteFonts
    {
        public SpriteFont Arial;
        public SpriteFont textFont;
        public SpriteFont scoreFont;

        public SpriteFonts(ContentManager contentManager)
        {
            // Paths are relative to the content manager's RootDirectory, which must be set before
            // the screen manager loads content.
            Arial = Bootstrap.LoadContent<SpriteFont>(contentManager, "fonts/Arial");
            textFont = Bootstrap.LoadContent<SpriteFont>(contentManager, "fonts/textFont");
            scoreFont = Bootstrap.LoadContent<SpriteFont>(contentManager, "fonts/scoreFont");
        }
    }
}
