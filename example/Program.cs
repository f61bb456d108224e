using System;

/// <summary>
/// The host: starts the scene named on the command line (for the loading screen with mode, world
/// and level), then runs frames and reads input lines from standard input until it ends.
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
    }
}
