/*
 * Base class for game screens: holds the owning Game, gives empty Update, Draw, Init and Destroy
 * hooks, and makes every subclass handle the back button.
 */
using Microsoft.Xna.Framework;

namespace SingleLine.Screens
{
    public abstract class Screen
    {
        public Game Game { get; private set; }
        public Screen(Game game) => Game = game;
        public virtual void Update(GameTime gameTime) { }
        public virtual void Draw(GameTime gameTime) { }
        public virtual void Init() { }
        internal virtual void Destroy() { }
        internal abstract void HandleBackButton();
    }
}
