// The host's part: starts the game at scene 0 and plays it from the input on stdin, one line a step.
using System;
using UnityEngine;

int seed = args.Length > 1 && args[0] == "--seed" ? int.Parse(args[1]) : Environment.TickCount;
Game.Start(seed);
Console.WriteLine(Game.Status());
string line;
while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
{
    if (line.Split('#')[0].Trim() == "") continue;
    Console.WriteLine("> " + line);
    Game.Run(line);
    Console.WriteLine(Game.Status());
}
