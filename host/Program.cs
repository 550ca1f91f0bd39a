// The start: does the Unity player's part. Sets the engine up, loads the first scene,
// runs frames until the game waits for the player, then takes commands from standard input.
using System;

namespace RenriLia.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Player.Setup();
            Player.Boot();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Player.Execute(line, Console.Out))
                    break;
            }
            Player.Quit();
            return 0;
        }
    }
}
