/*
 * Groups a stage's levels in the order given, copied into a list.
 */
using System.Collections.Generic;

namespace SingleLine.Levels
{
    public class Stage
    {
        public List<Level> Levels { get; }

        public Stage(params Level[] levels)
        {
            Levels = new List<Level>(levels);
        }
    }
}
