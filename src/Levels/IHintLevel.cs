/*
 * Contract for a level that exposes a two-dimensional integer grid of hint data.
 */
namespace SingleLine.Levels
{
	public interface IHintLevel
	{
		int[,] HintData
		{
			get;
		}
	}
}
