using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SingleLine.Drawables
{    class RectangleBorder
    {
        public void Draw(SpriteBatch spriteBatch, Rectangle rect, int thickness, Color color)
        {
        }
    }
}
