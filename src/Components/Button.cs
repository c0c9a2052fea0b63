/*
 * A touch button that draws an optional texture and optional text, and raises Click once a touch
 * that began on it ends. Its hit area, Rectangle, is set at construction from the texture size or,
 * with no texture, from the measured text. Update must run every frame: it polls TouchPanel,
 * latches _touched when the first touch presses or moves inside the area, and fires the click once
 * every touch has lifted. Draw centres the text on the texture when both exist, and otherwise
 * draws the text at Position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System;

namespace SingleLine.Components
{
    public class Button : ComponentBase
    {
        #region Events

        /// <summary>
        /// Raised from ExecuteClick after HandleClick has run, with this button as the sender.
        /// </summary>
        public event EventHandler Click;

        #endregion

        #region Fields

        SpriteFont _font;
        Texture2D _texture;
        TouchCollection _previousTouch;
        TouchCollection _currentTouch;
        /// <summary>
        /// Stays true from a touch landing on the button until a frame with no touches, which then
        /// becomes a click; while it is set, new touches are not hit-tested.
        /// </summary>
        bool _touched;

        #endregion

        #region Property

        public bool Clicked { get; private set; }

        public Color PenColour { get; set; }

        public Vector2 Position { get; private set; }

        public Rectangle Rectangle { get; private set; }

        public string Text { get; private set; }

        public Texture2D Texture
        {
            get { return _texture; }
            set { _texture = value; }
        }

        #endregion

        #region Constructors

        public Button(Texture2D texture, Vector2 position)
            : this(texture, position, null, null)
        {
        }

        public Button(Texture2D texture, Vector2 position, string text, SpriteFont font)
        {
            Texture = texture;
            Position = position;
            Text = text;
            _font = font;
            if (Texture == null)
            {
                // With no texture the hit area is the text's measured size at Position, so a font
                // and text must be supplied here.
                Rectangle = new Rectangle((int)Position.X, (int)Position.Y, (int)_font.MeasureString(Text).X, (int)_font.MeasureString(Text).Y);
            }
            else
            {
                Rectangle = new Rectangle((int)Position.X, (int)Position.Y, Texture.Width, Texture.Height);
            }
            PenColour = Color.White;
        }

        public Button(Texture2D texture, Vector2 position, SpriteFont font)
            : this(texture, position, string.Empty, font)
        {
        }

        #endregion Constructors

        #region Methods

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (Texture != null)
                spriteBatch.Draw(Texture, Rectangle, Color.White);

            if (!String.IsNullOrEmpty(Text))
            {
                if (Texture == null)
                    spriteBatch.DrawString(_font, Text, Position, PenColour);
                else
                {
                    // Centres the text in the texture: for a rectangle at (100,200) sized 300x80
                    // and text measuring 120x40, x = 100+150-60 = 190 and y = 200+40-20 = 220.
                    var x = (Rectangle.X + (Rectangle.Width / 2)) - (_font.MeasureString(Text).X / 2);
                    var y = (Rectangle.Y + (Rectangle.Height / 2)) - (_font.MeasureString(Text).Y / 2);
                    spriteBatch.DrawString(_font, Text, new Vector2(x, y), PenColour);
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            _currentTouch = TouchPanel.GetState();
            if (_touched == false && _currentTouch.Count > 0)
            {
                if (_currentTouch[0].State == TouchLocationState.Pressed || _currentTouch[0].State == TouchLocationState.Moved)
                {
                    var touchCursor = new Rectangle(_currentTouch[0].Position.ToPoint().X, _currentTouch[0].Position.ToPoint().Y, 1, 1);
                    if (touchCursor.Intersects(Rectangle))
                        _touched = true;
                }
            }
            else if (_touched && _currentTouch.Count == 0)
            {
                // Only the first contact is hit-tested, so the click fires on release wherever the
                // finger ended up.
                _touched = false;
                ExecuteClick();
            }
        }

        private void ExecuteClick()
        {
            // Subclasses react through HandleClick before event subscribers run.
            HandleClick();
            if (Click != null)
                Click(this, new EventArgs());
        }

        protected virtual void HandleClick()
        {
        }

        #endregion Methods
    }
}
