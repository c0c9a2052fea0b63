namespace SingleLine.Levels
{
    /// <summary>
    /// Data codes: 0 empty, 1 way, 2 start. HintData numbers the solution 1, 2, 3 … from the start
    /// through every way tile, each step to an orthogonal neighbour.
    /// </summary>
    public class Level : ILevel, IHintLevel
    {
        public int[,] Data { get; }

        public int[,] HintData { get; }

        public Level(int[,] data, int[,] hintData)
        {
            Data = data;
            HintData = hintData;
        }
    }
}
