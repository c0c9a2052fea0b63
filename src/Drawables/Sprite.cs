using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SingleLine.Animations;

namespace SingleLine.Drawables
{
    /// <summary>
    /// Something drawn on the screen; a sprite without an animation, such as a Maze, draws itself.
    /// </summary>
    public class Sprite
    {
        public IAnimation Animation { get; set; }

        protected void SetDefaults()
        {
            Animation?.Reset();
        }

        public virtual void Update(GameTime gameTime)
        {
            Animation?.Update(gameTime);
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (Animation != null)
            {
                spriteBatch.Draw(Animation.CurrentFrame, Vector2.Zero, Color.White);
            }
        }
    }
}
