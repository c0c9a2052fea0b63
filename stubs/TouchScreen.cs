// Stand-in for the device's touch screen: DesktopGL gives TouchPanel no touches, so this component
// feeds the mouse's left button into MonoGame's own TouchPanel (pressed, moved, released) through
// its internal AddEvent.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Reflection;

namespace SingleLine
{
    public class TouchScreen : GameComponent
    {
        /// <summary>
        /// Every touch uses this one id, so only one finger exists here, unlike a real screen.
        /// </summary>
        private const int TouchId = 1;
        private static readonly MethodInfo _addEvent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) });
        private MouseState _previousMouse;

        public TouchScreen(Game game)
            : base(game)
        {
        }

        public static void AddTouch(TouchLocationState state, Vector2 position)
        {
            _addEvent.Invoke(null, new object[] { TouchId, state, position });
        }

        public override void Update(GameTime gameTime)
        {
            var mouse = Mouse.GetState();
            var isPressed = mouse.LeftButton == ButtonState.Pressed;
            var wasPressed = _previousMouse.LeftButton == ButtonState.Pressed;
            if (isPressed && !wasPressed)
            {
                AddTouch(TouchLocationState.Pressed, mouse.Position.ToVector2());
            }
            else if (isPressed && mouse.Position != _previousMouse.Position)
            {
                AddTouch(TouchLocationState.Moved, mouse.Position.ToVector2());
            }
            else if (!isPressed && wasPressed)
            {
                AddTouch(TouchLocationState.Released, mouse.Position.ToVector2());
            }

            _previousMouse = mouse;
            base.Update(gameTime);
        }
    }
}
