/*
 * Animation that shows one fixed texture, either loaded by content name through the game's content
 * manager or passed in directly; Reset and Update do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SingleLine.Animations
{
	public class SingleFrameAnimation : IAnimation
	{
		private readonly Texture2D _frame;

		/// <summary>
		/// A frame set from outside stays, because neither Reset nor Update restores the stored
		/// one.
		/// </summary>
		public Texture2D CurrentFrame { get; set; }

		public SingleFrameAnimation (string name)
		{
			_frame = SingleLineGame.Instance.Content.Load<Texture2D> (name);
			CurrentFrame = _frame;
		}

		public SingleFrameAnimation (Texture2D texture)
		{
			_frame = texture;
			CurrentFrame = _frame;
		}

		public virtual void Reset ()
		{
		}

		public virtual void Update (GameTime gameTime)
		{
		}
	}
}
