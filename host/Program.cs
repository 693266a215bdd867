using System;
using OfferWall;

namespace Host
{
    /// <summary>
    /// The start: does the engine's part for the game (loads the main scene built in code, runs
    /// frames on simulated time) and reads a player's typed commands from standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            OfferWallServer.StartFromSetting();
            var session = new Session(Console.Out);
            session.Start();
            string line;
            bool running = true;
            while (running && (line = Console.ReadLine()) != null)
            {
                running = session.Execute(line);
            }
            if (running) session.Quit();
            OfferWallServer.Stop();
            return 0;
        }
    }
}
