/*
 * A button that flips a checked flag on each click and swaps its texture between the unchecked and
 * checked images, so the image always follows the flag whether it changes by click or through
 * IsChecked.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SingleLine.Components
{
	public class Checkbox : Button
	{
		private readonly Texture2D _uncheckedTexture;
		private readonly Texture2D _checkedTexture;

		private bool _isChecked;

		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				_isChecked = value;
				SetTexture();
			}
		}

		/// <summary>
		/// The flag starts false, which matches the unchecked texture handed to the base button.
		/// </summary>
		public Checkbox (Texture2D uncheckedTexture, Texture2D checkedTexture, Vector2 position, string text, SpriteFont font)
			: base (uncheckedTexture, position, text, font)
		{
			_uncheckedTexture = uncheckedTexture;
			_checkedTexture = checkedTexture;
		}

		protected override void HandleClick ()
		{
			// The field is written directly, so the texture must be refreshed on the next line.
			_isChecked = !_isChecked;
			SetTexture ();
		}

		private void SetTexture ()
		{
			Texture = _isChecked ? _checkedTexture : _uncheckedTexture;
		}
	}
}
