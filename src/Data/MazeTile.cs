/*
 * Plain data for one maze cell: whether it is walkable, its check state, the texture drawn for it
 * and its grid position. Maze builds one per cell and compares Row and Col to find neighbours.
 */
using Microsoft.Xna.Framework.Graphics;
using SingleLine.Drawables;

namespace SingleLine.Data
{
    public class MazeTile
    {
        #region Attributes

        public MazeTileType TileType { get; set; }
        public TileState State { get; set; }
        public Texture2D Tile { get; set; }
        public Sprite Icon { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }

        #endregion

        #region Constants and Enums

        public enum MazeTileType
        {
            Empty,
            Way
        }

        public enum TileState
        {
            None,
            Checked,
            CheckedFromBottom,
            CheckedFromTop,
            CheckedFromLeft,
            CheckedFromRight
        }

        #endregion
    }
}
