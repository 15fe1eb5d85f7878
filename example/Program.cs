using System;

/// <summary>
/// Starts the game at the boot scene, or at the scene named on the command line, and plays the
/// commands typed on standard input until it ends.
/// Usage: Example [SCENE] [--sign-in] [--data FOLDER]
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        string scene = "Boot";
        string data = null;
        bool signIn = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--sign-in") signIn = true;
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--help") { Console.WriteLine("Example [SCENE] [--sign-in] [--data FOLDER]\nInput: " + Host.Commands); return 0; }
            else scene = args[i];
        }

        Host.Start(scene, data, signIn);
        string line;
        while ((line = Console.ReadLine()) != null) Host.Command(line);
        return 0;
    }
}
