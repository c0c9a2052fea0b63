/*
 * Saves and loads GameState as JSON with Newtonsoft.Json in one file, state.slg, under the user's
 * local application data folder. Each save writes the whole object, and loading falls back to a
 * fresh GameState when the content cannot be used.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace SingleLine.Data
{
    public static class StorageManager
    {
        public static void SaveState(GameState gameState)
        {
            var fName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "state.slg");
            // FileMode.Create replaces any earlier save rather than appending to it.
            using (Stream stream = File.Open(fName, FileMode.Create))
            using (var writer = new StreamWriter(stream))
            {
                writer.Write(JsonConvert.SerializeObject(gameState));
            }
        }

        /// <summary>
        /// A missing or empty file, a bare null, or JSON that fails to parse yields a new GameState
        /// instead of an exception.
        /// </summary>
        public static GameState GetState()
        {
            var fName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "state.slg");
            if (!File.Exists(fName))
                return new GameState();
            using (Stream stream = File.Open(fName, FileMode.Open))
            {
                try
                {
                    using (var reader = new StreamReader(stream))
                    {
                        var gameState = JsonConvert.DeserializeObject<GameState>(reader.ReadToEnd());
                        return gameState ?? new GameState();
                    }
                }
                catch (Exception)
                {
                    return new GameState();
                }
            }
        }
    }
}
