// The start: dotnet run --project Player [-- --save DIR]. Starts the game, prints the text screen, then
// runs typed commands from stdin, one a line, printing the screen after each; at the end of input (or
// quit) it pauses and quits the game, which saves.
using System;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        int at = Array.IndexOf(args, "--save");
        string folder = Player.SaveFolder(at >= 0 && at + 1 < args.Length ? args[at + 1] : null);
        Debug.Echo = false;
        Console.WriteLine("save folder: " + folder);
        Player.Start(folder);
        Console.Write(Engine.PrintScreen());
        string line;
        while ((line = Console.ReadLine()) != null && Player.Command(line))
        {
            Console.Write(Engine.PrintScreen());
        }
        Player.Stop();
    }
}
