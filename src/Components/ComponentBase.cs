/*
 * Base for UI components: an arbitrary Tag object plus abstract per-frame Draw and Update that
 * subclasses implement.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SingleLine.Components
{
	public abstract class ComponentBase
	{
		public object Tag { get; set; }

		public abstract void Draw (GameTime gameTime, SpriteBatch spriteBatch);

		public abstract void Update (GameTime gameTime);
	}
}
