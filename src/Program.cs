using System;

namespace SingleLine
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // The game keeps its state under LocalApplicationData, which a fresh desktop may lack.
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

            using (var game = new SingleLineGame())
            {
                game.Components.Add(new TouchScreen(game));
                game.Run();
            }
        }
    }
}
