/*
 * Outlines a rectangle with four filled strips cut from a 1x1 white texture tinted to the wanted
 * colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SingleLine.Drawables
{    class RectangleBorder
    {
        /// <summary>
        /// Shared by every instance and created once, on the first Draw, from that batch's graphics
        /// device.
        /// </summary>
        private static Texture2D _pixel;

        /// <summary>
        /// Draws the four sides of rect inside it, each thickness pixels wide.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Rectangle rect, int thickness, Color color)
        {
            if (_pixel == null)
            {
                _pixel = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
                _pixel.SetData(new[] { Color.White });
            }

            // The top and bottom strips span the full width and the sides the full height, so the
            // corner squares are painted twice.
            spriteBatch.Draw(_pixel, new Rectangle(rect.X, rect.Y, rect.Width, thickness), color);
            spriteBatch.Draw(_pixel, new Rectangle(rect.X, rect.Bottom - thickness, rect.Width, thickness), color);
            spriteBatch.Draw(_pixel, new Rectangle(rect.X, rect.Y, thickness, rect.Height), color);
            spriteBatch.Draw(_pixel, new Rectangle(rect.Right - thickness, rect.Y, thickness, rect.Height), color);
        }
    }
}
