/*
 * Serializable progress for one level: its index, completion flag, and first and latest completion
 * times.
 */
using System;

namespace SingleLine.Data
{
    [Serializable]
    public class LevelState
    {
        public int Index { get; set; }
        public bool Completed { get; set; }
        public DateTime FirstCompletionDate { get; set; }
        public DateTime LastCompletionDate { get; set; }
    }
}
