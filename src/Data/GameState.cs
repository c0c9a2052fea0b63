/*
 * Serializable record of player progress: for each stage whether it is completed, and for each
 * level in it whether and when it was completed. There are two separate stage lists, and
 * IsExtendedModeActive picks the one that every lookup and update uses. Lookups go through
 * GetStage and GetLevel, which create and append a missing record, so even the query methods can
 * grow the lists. The Set methods mark completion and stamp times, and StorageManager persists the
 * whole object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SingleLine.Data
{
    [Serializable]
    public class GameState
    {
        #region Attributes

        private List<StageState> _stages;
        private List<StageState> _extendedModeStages;
        public bool IsExtendedModeActive { get; set; }
        /// <summary>
        /// The lazy getters hand back an empty list instead of null, even if the setter was given
        /// null.
        /// </summary>
        public List<StageState> Stages { get { return _stages ?? (_stages = new List<StageState>()); } set { _stages = value; } }
        public List<StageState> ExtendedModeStages { get { return _extendedModeStages ?? (_extendedModeStages = new List<StageState>()); } set { _extendedModeStages = value; } }

        #endregion

        public GameState()
        {
            Stages = new List<StageState>();
            ExtendedModeStages = new List<StageState>();
        }

        /// <summary>
        /// Checks that every stage of the game is recorded completed.
        /// </summary>
        public bool IsExtendedModeAvailable => Enumerable.Range(0, Levels.Stages.AllStages.Count).All(i => Stages.Any(x => x.Index == i && x.Completed));

        #region Functions

        #region Private

        /// <summary>
        /// Returns null for a negative number. Otherwise it finds the record by Index in the active
        /// list and adds a new empty one if there is none, so later calls return that same
        /// instance.
        /// </summary>
        private StageState GetStage(int stageNumber)
        {
            if (stageNumber < 0)
                return null;
            var stagesList = GetStagesList();
            var stage = stagesList.FirstOrDefault(x => x.Index == stageNumber);
            if (stage == null)
            {
                stage = new StageState { Index = stageNumber };
                stagesList.Add(stage);
            }

            return stage;
        }

        private List<StageState> GetStagesList()
        {
            return IsExtendedModeActive ? ExtendedModeStages : Stages;
        }

        /// <summary>
        /// Same lookup-or-create pattern one level down, inside the stage that GetStage returned.
        /// </summary>
        private LevelState GetLevel(int stageNumber, int levelNumber)
        {
            var stage = GetStage(stageNumber);
            if (stage == null)
                return null;
            var level = stage.LevelStates.FirstOrDefault(x => x.Index == levelNumber);
            if (level == null)
            {
                level = new LevelState { Index = levelNumber };
                stage.LevelStates.Add(level);
            }

            return level;
        }

        #endregion

        #region Public

        public int GetStageLevelsSucceeded(int stageNumber)
        {
            var stage = GetStage(stageNumber);
            if (stage == null)
                return 0;
            // Counts completed level records only; levels that were never looked up have no record
            // and do not count.
            return stage.LevelStates.Where(x => x.Completed).Count();
        }

        public int GetLastStageLevelSucceeded(int stageNumber)
        {
            var stage = GetStage(stageNumber);
            // Highest completed level index, or -1 when there is none or the stage number is
            // negative.
            var level = stage?.LevelStates.Where(x => x.Completed).OrderByDescending(x => x.Index).FirstOrDefault();
            if (level == null)
                return -1;
            return level.Index;
        }

        public int GetCurrentStage()
        {
            var stages = GetStagesList();
            // Highest-indexed stage record not yet completed, or 0 when every record is completed
            // or none exist; with records 0 done and 1 and 2 not done, this returns 2.
            return stages.Where(x => !x.Completed).OrderByDescending(x => x.Index).FirstOrDefault()?.Index ?? 0;
        }
 
        #endregion

        public bool IsStageCompleted(int stageNumber)
        {
            var stage = GetStage(stageNumber);
            return stage?.Completed ?? false;
        }

        public bool IsLevelCompleted(int stageNumber, int levelNumber)
        {
            var level = GetLevel(stageNumber, levelNumber);
            return level?.Completed ?? false;
        }

        #endregion

        /// <summary>
        /// stageNumber must be non-negative, because GetLevel returns null for negative numbers and
        /// level is used here without a check.
        /// </summary>
        public void SetLevelCompleted(int stageNumber, int levelNumber)
        {
            var level = GetLevel(stageNumber, levelNumber);
            level.Completed = true;
            // DateTime.MinValue, the value of an unset field, marks a level never completed
            // before, so only the first completion sets this.
            if (level.FirstCompletionDate == DateTime.MinValue)
            {
                level.FirstCompletionDate = DateTime.Now;
            }

            level.LastCompletionDate = DateTime.Now;
        }

        public void SetStageCompleted(int stageNumber)
        {
            var stage = GetStage(stageNumber);
            stage.Completed = true;
            stage.CompletionDate = DateTime.Now;
        }
    }
}
