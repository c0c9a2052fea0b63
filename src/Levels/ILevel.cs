/*
 * Contract for a level that exposes its data as a two-dimensional integer grid.
 */
using Microsoft.Xna.Framework;
using SingleLine.Animations;

namespace SingleLine.Levels
{
	public interface ILevel
	{
		int[,] Data {
			get;
		}
	}
}
