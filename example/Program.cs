using System;

/// <summary>
/// The host: starts the scene named on the command line (for the loading screen with mode, world
/// and level), then runs frames and reads input lines from standard input until it ends or quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args);
        UnityEngine.Engine.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Host.Execute(line, Console.Out))
                    break;
            }
            catch (Exception error)
            {
                Console.WriteLine("cannot do '" + line + "': " + error.Message);
            }
        }

        // With the input at its end the game runs on a little, then what is on screen is shown.
        if (line == null)
        {
            UnityEngine.Engine.Run(5f);
            Console.Write(Host.Show());
        }
    }
}
