/*
 * A touch-driven puzzle board: a grid of walkable and empty cells built from an integer layout,
 * where the player draws one path through edge-adjacent walkable cells. The constructor sizes
 * square tiles to the screen width, centres the grid and builds MazeTile objects, and an optional
 * second grid orders a hint route. While Start is in effect, Update maps the first touch to a cell
 * and starts, extends or cuts back the path held in _tileOrder; IsComplete reports when no
 * walkable cell is left unchecked. Draw paints the cells, then any hint route, then the player's
 * path with connecting bars.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SingleLine.Data;
using SingleLine.Drawables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SingleLine.Drawables
{
    public class Maze : Sprite, IDisposable
    {
        #region Fields

        public int NumRows;
        public int NumColumns;

        #endregion

        #region Attributes

        public int TileWidth { get; private set; }
        public int TileHeight { get; private set; }
        public Vector2 MazeOffset { get; private set; }
        public Vector2? PlayerStart { get; private set; }
        /// <summary>
        /// The constructor replaces this starting value with a tenth of the tile width.
        /// </summary>
        private int blockPadding = 12;
        private int lineWidth = 16;
        private PathTapped _pathTapped = new PathTapped();
        private Vector2 CenterTile { get; set; }
        /// <summary>
        /// Pixel gap left at the top-left of each cell so that neighbouring cells do not touch when
        /// drawn.
        /// </summary>
        private const int spacing = 4;
        private int linePadding;
        /// <summary>
        /// Cells of the player's path in the order visited; the path is extended from, and cut back
        /// to, _lastMazeTileSelected.
        /// </summary>
        List<MazeTile> _tileOrder = new List<MazeTile>();
        /// <summary>
        /// 1x1 white texture that is tinted for every walkable cell, block and connecting bar;
        /// Dispose releases it.
        /// </summary>
        private readonly Texture2D _singleDotTexture;
        private MazeTile[,] _mazeTiles;
        private bool _isStarted;
        private MazeTile _lastMazeTileSelected;
        private MazeTile _playerStartMazeTile;
        /// <summary>
        /// Hint route from the path grid, ordered by its positive keys.
        /// </summary>
        private List<MazeTile> _way;

        #endregion

        #region Constants and Enums

        /// <summary>
        /// Cell codes in the layout grid: 0 empty, 1 walkable, 2 walkable start cell.
        /// </summary>
        private enum TileType
        {
            Empty,
            Way,
            PlayerStart
        }

        private enum Direction
        {
            Left = -2,
            Bottom = -1,
            None = 0,
            Top = 1,
            Right = 2
        }

        #endregion

        public Maze(Microsoft.Xna.Framework.Game game, int[,] data, int[,] path)
        {
            // Only the extended-mode flag is read from the saved state; it decides whether the
            // start cell is preset or chosen by the first touch.
            var state = StorageManager.GetState();
            _isExtendedMode = state.IsExtendedModeActive;
            NumRows = data.GetLength(0);
            NumColumns = data.GetLength(1);
            // Tiles fill the screen width minus 40 pixels. For a 1080-pixel screen and 5 columns,
            // TileWidth is 208, linePadding is 104-8+2 = 98, blockPadding is 20 and MazeOffset.X
            // is (1080-1040)/2 = 20.
            TileWidth = (SingleLineGame.ScreenWidth - (40)) / NumColumns;
            TileHeight = TileWidth;
            linePadding = (TileWidth / 2) - (lineWidth / 2) + 2;
            blockPadding = (int)(TileWidth * 0.1);
            MazeOffset = new Vector2((SingleLineGame.ScreenWidth - (NumColumns * TileWidth)) / 2f, (SingleLineGame.ScreenHeight - (NumRows * TileHeight)) / 2f);
            CenterTile = new Vector2(TileWidth / 2f, TileHeight / 2f);

            // Creating the texture needs the game's graphics device, so the game instance must be
            // set up before a Maze is built.
            _singleDotTexture = new Texture2D(SingleLineGame.Instance.GraphicsDevice, 1, 1);
            _singleDotTexture.SetData(new[] { Color.White });
            CreateMaze(data, path);
        }

        /// <summary>
        /// Each call shows more of the route. A route of up to 4 cells is shown whole; otherwise
        /// the step is a third of its length, capped at 8, times the number of calls. For a 30-cell
        /// route that is 8, 16, then 24 cells, and Take stops at the route's end.
        /// </summary>
        public void ShowHint()
        {
            _hintCount++;
            _showHint = true;
            if (_way.Count <= 4)
            {
                _currentHints = _way;
                return;
            }

            var count = _way.Count / 3;
            if (count > 8)
                count = 8;
            count *= _hintCount;
            _currentHints = _way.Take(count).ToList();
        }

        private void CreateMaze(int[,] data, int[,] path)
        {
            _mazeTiles = new MazeTile[data.GetLength(0), data.GetLength(1)];
            var dictionaryWay = new Dictionary<int, MazeTile>();
            for (var i = 0; i < data.GetLength(0); i++)
            {
                for (var j = 0; j < data.GetLength(1); j++)
                {
                    var tile = new MazeTile();
                    // A value outside the three codes matches no case and leaves the tile Empty,
                    // the enum's default, with no texture.
                    switch ((TileType)data[i, j])
                    {
                        case TileType.Empty: tile.TileType = MazeTile.MazeTileType.Empty;
                            tile.State = MazeTile.TileState.None;
                            break;
                        case TileType.Way: tile.Tile = _singleDotTexture;
                            tile.TileType = MazeTile.MazeTileType.Way;
                            break;
                        case TileType.PlayerStart: tile.Tile = _singleDotTexture;
                            tile.TileType = MazeTile.MazeTileType.Way;
                            // In extended mode the start cell is an ordinary walkable cell, and
                            // the path begins with the first touch in Update.
                            if (!_isExtendedMode)
                            {
                                tile.State = MazeTile.TileState.Checked;
                                PlayerStart = new Vector2(j, i);
                                _lastMazeTileSelected = tile;
                                _playerStartMazeTile = tile;
                                _tileOrder.Add(tile);
                            }
                            break;
                    }

                    // Positive path values key the hint route; if a key repeats, the last cell
                    // read in row-major order keeps it.
                    if (path != null)
                    {
                        var key = path[i, j];
                        if (key > 0)
                            dictionaryWay[key] = tile;
                    }

                    tile.Row = i;
                    tile.Col = j;
                    _mazeTiles[i, j] = tile;
                }
            }

            // With no positive path values, _way stays null.
            if (dictionaryWay.Count > 0)
            {
                _way = new List<MazeTile>(dictionaryWay.OrderBy(x => x.Key).Select(x => x.Value));
            }
        }

        public MazeTile GetTile(int row, int col)
        {
            if (row < 0 || row >= _mazeTiles.GetLength(0))
                return null;
            if (col < 0 || col >= _mazeTiles.GetLength(1))
                return null;
            return _mazeTiles[row, col];
        }

        private bool _isExtendedMode;
        private Direction _lastDirection;
        private List<MazeTile> _currentHints;
        private bool _showHint;
        private int _hintCount;

        /// <summary>
        /// Solved when no walkable cell is left unchecked; Empty cells are skipped.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                foreach (var mazeTile in _mazeTiles)
                {
                    if (mazeTile.TileType != MazeTile.MazeTileType.Empty && mazeTile.State == MazeTile.TileState.None)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Clearing the start first in extended mode lets the loop uncheck it too, so the next
        /// touch picks a new start. Otherwise the start stays checked and is put back as the only
        /// entry, and the line goes on from it.
        /// </summary>
        internal void Reset()
        {
            if (_isExtendedMode)
                _playerStartMazeTile = null;
            foreach (var mazeTile in _tileOrder)
            {
                if (mazeTile != _playerStartMazeTile)
                    mazeTile.State = MazeTile.TileState.None;
            }
            _tileOrder.Clear();
            _lastMazeTileSelected = _playerStartMazeTile;
            if (!_isExtendedMode)
                _tileOrder.Add(_playerStartMazeTile);
        }

        #region Public

        public void Start()
        {
            _isStarted = true;
        }

        public void Stop()
        {
            _isStarted = false;
        }

        public void Dispose()
        {
            _singleDotTexture.Dispose();
        }

        public override void Update(GameTime gameTime)
        {
            if (_isStarted)
            {
                TouchCollection touchCollection = TouchPanel.GetState();
                if (touchCollection.Count > 0)
                {
                    var touch = touchCollection[0];

                    if (touch.State == TouchLocationState.Pressed || touch.State == TouchLocationState.Moved)
                    {
                        // Only the first touch steers the path, and only while it is pressed or
                        // moving.
                        var point = new Rectangle(touchCollection[0].Position.ToPoint().X, touchCollection[0].Position.ToPoint().Y, 1, 1);
                        var y = point.Y - (int)MazeOffset.Y;
                        var row = y / TileHeight;
                        var x = point.X - (int)MazeOffset.X;
                        var col = x / TileWidth;

                        // The x and y checks matter because C# integer division truncates toward
                        // zero: a touch 50 pixels left of the grid gives x = -50 and col 0, which
                        // the col check alone would accept.
                        if (y >= 0 && x >= 0 && row >= 0 && col >= 0 && row < _mazeTiles.GetLength(0) && col < _mazeTiles.GetLength(1))
                        {
                            var tile = _mazeTiles[row, col];
                            if (tile.TileType == MazeTile.MazeTileType.Way)
                            {
                                // With no start yet, as in extended mode before the first touch or
                                // after Reset, the touched cell becomes the start.
                                if (_playerStartMazeTile == null)
                                {
                                    _playerStartMazeTile = tile;
                                    _lastMazeTileSelected = tile;
                                    tile.State = MazeTile.TileState.Checked;
                                    _tileOrder.Add(tile);
                                }
                                else if (tile.State == MazeTile.TileState.None)
                                {
                                    var rowDelta = _lastMazeTileSelected.Row - tile.Row;
                                    var colDelta = _lastMazeTileSelected.Col - tile.Col;
                                    var rowDeltaAbs = Math.Abs(rowDelta);
                                    var colDeltaAbs = Math.Abs(colDelta);
                                    // An unchecked cell joins the path only if it shares an edge
                                    // with the last cell; diagonal or skipped cells are ignored
                                    // until the finger reaches a neighbour.
                                    if (rowDeltaAbs + colDeltaAbs == 1)
                                    {
                                        if (rowDelta == -1)
                                            _lastDirection = Direction.Bottom;
                                        else if (rowDelta == 1)
                                            _lastDirection = Direction.Top;
                                        else if (colDelta == -1)
                                            _lastDirection = Direction.Right;
                                        else if (colDelta == 1)
                                            _lastDirection = Direction.Left;
                                        tile.State = MazeTile.TileState.Checked;
                                        _lastMazeTileSelected = tile;
                                        _tileOrder.Add(tile);
                                    }
                                }
                                else if (_lastMazeTileSelected != tile)
                                {
                                    var start = _tileOrder.IndexOf(tile) + 1;
                                    var removeList = new List<MazeTile>();
                                    for (var i = start; i < _tileOrder.Count; i++)
                                    {
                                        _tileOrder[i].State = MazeTile.TileState.None;
                                        removeList.Add(_tileOrder[i]);
                                    }

                                    // Removal runs as a second loop so that _tileOrder does not
                                    // change while it is being indexed.
                                    foreach (var mazeTile in removeList)
                                    {
                                        _tileOrder.Remove(mazeTile);
                                    }
                                    _lastMazeTileSelected = tile;
                                }
                            }
                        }
                    }
                }
            }
            // The tapped-path sprite and the base sprite update every frame, even while the board
            // is stopped.
            _pathTapped.Update(gameTime);
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            for (int i = 0; i < _mazeTiles.GetLength(0); i++)
            {
                for (int j = 0; j < _mazeTiles.GetLength(1); j++)
                {
                    // Each cell is inset by spacing at its top-left, so a 208-pixel tile draws as
                    // a 204-pixel square 4 pixels in.
                    var rectangle = new Rectangle((int)MazeOffset.X + (j * TileWidth) + spacing, (int)MazeOffset.Y + (i * TileHeight) + spacing, TileWidth - spacing, TileHeight - spacing);
                    if (_mazeTiles[i, j].TileType == MazeTile.MazeTileType.Way)
                        spriteBatch.Draw(_mazeTiles[i, j].Tile, rectangle, Color.LightGray);
                }
            }

            // Hints are drawn before the player's path, so the path covers any hinted cells it
            // shares.
            if (_showHint)
            {
                if (_currentHints != null && _currentHints.Any())
                {
                    DrawTiles(spriteBatch, _currentHints, Color.LightYellow, Color.LightYellow);
                }
            }

            DrawTiles(spriteBatch, _tileOrder, Color.DarkGreen, Color.White);
            base.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// A single cell gets only its block; a longer list gets a block for each cell and a bar
        /// between each consecutive pair. The first block is drawn with the first pair, so no cell
        /// is drawn twice.
        /// </summary>
        private void DrawTiles(SpriteBatch spriteBatch, List<MazeTile> tileOrder, Color blockColor, Color lineColor)
        {
            if (tileOrder.Count == 1)
            {
                DrawTileBlock(spriteBatch, blockColor, tileOrder.FirstOrDefault());
                return;
            }
            if (tileOrder.Count > 1)
            {
                for (var i = 1; i < tileOrder.Count; i++)
                {
                    var from = tileOrder[i - 1];
                    var to = tileOrder[i];
                    if (i == 1)
                    {
                        DrawTileBlock(spriteBatch, blockColor, from);
                    }

                    DrawTileBlock(spriteBatch, blockColor, to);
                    Rectangle lineRect;
                    if (from.Row == to.Row)
                    {
                        var col = Math.Min(from.Col, to.Col);
                        // The bar runs from just before the left cell's centre to just past the
                        // right one's: with TileWidth 208, lineWidth 16 and linePadding 98 it
                        // covers x 98 to 322 from the left column's edge, while the centres sit at
                        // 104 and 312.
                        lineRect = new Rectangle((int)MazeOffset.X + (col * TileWidth) + linePadding, (int)MazeOffset.Y + (from.Row * TileHeight) + linePadding, TileWidth + lineWidth, lineWidth);
                    }
                    else
                    {
                        var row = Math.Min(from.Row, to.Row);
                        // Vertical bars follow the same rule along rows: lineWidth wide, reaching
                        // from the upper cell's centre to the lower one's.
                        lineRect = new Rectangle((int)MazeOffset.X + (from.Col * TileHeight) + linePadding, (int)MazeOffset.Y + (row * TileHeight) + linePadding, lineWidth, TileHeight + lineWidth);
                    }

                    spriteBatch.Draw(_singleDotTexture, lineRect, lineColor);

                }
            }
        }

        private void DrawTileBlock(SpriteBatch spriteBatch, Color color, MazeTile start)
        {
            var blockRect = new Rectangle((int)MazeOffset.X + (start.Col * TileWidth) + spacing, (int)MazeOffset.Y + (start.Row * TileHeight) + spacing, TileWidth - spacing, TileHeight - spacing);
            // The visible block is the inset cell shrunk by blockPadding on every side; at 204
            // pixels with padding 20 it is a 164-pixel square.
            var innerRect = new Rectangle(blockRect.X + blockPadding, blockRect.Y + blockPadding, blockRect.Width - (2 * blockPadding), blockRect.Height - (2 * blockPadding));
            spriteBatch.Draw(_singleDotTexture, innerRect, color);
        }

        #endregion
    }
}
