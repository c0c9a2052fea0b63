/*
 * A Sprite whose animation is the single frame from Graphics\PathChecked; Maze holds one and
 * updates it every frame.
 */
using SingleLine.Animations;
using Sprite = SingleLine.Drawables.Sprite;

namespace SingleLine.Drawables
{
    public class PathTapped : Sprite
    {
        #region Constructor

        public PathTapped()
        {
            Animation = new SingleFrameAnimation("Graphics\\PathChecked");
            SetDefaults();
        }

        #endregion
    }
}
