using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SingleLine
{
    public static class FontManager
    {
        /// <summary>
        /// Large text uses TitleFont as it is, regular text the same font at a smaller scale. The
        /// alignment is across the screen's width, with position.X as the margin.
        /// </summary>
        public static void DrawString(SpriteBatch spriteBatch, FontSize fontSize, string text, Vector2 position, Color color, Alignment alignment)
        {
            var font = SingleLineGame.Instance.Content.Load<SpriteFont>("TitleFont");
            var scale = fontSize == FontSize.Large ? 1f : 0.75f;
            var width = font.MeasureString(text).X * scale;
            var x = position.X;
            if (alignment == Alignment.Centered)
            {
                x += (SingleLineGame.ScreenWidth - width) / 2;
            }
            else if (alignment == Alignment.Right)
            {
                x = SingleLineGame.ScreenWidth - width - position.X;
            }

            spriteBatch.DrawString(font, text, new Vector2(x, position.Y), color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }
    }
}
