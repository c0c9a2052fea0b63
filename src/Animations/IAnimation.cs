/*
 * Contract for an animation: a settable current frame texture, a reset, and a per-tick update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SingleLine.Animations
{
	public interface IAnimation
	{
		Texture2D CurrentFrame { get; set; }

		void Reset ();

		void Update (GameTime gameTime);
	}
}
