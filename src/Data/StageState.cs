/*
 * Serializable progress for one stage; the constructor starts LevelStates empty so GameState can
 * add level records without a null check.
 */
using System;
using System.Collections.Generic;

namespace SingleLine.Data
{
    [Serializable]
    public class StageState
    {
        public int Index { get; set; }
        public bool Completed { get; set; }
        public List<LevelState> LevelStates { get; set; }
        public DateTime CompletionDate { get; set; }

        public StageState()
        {
            LevelStates = new List<LevelState>();
        }
    }
}
