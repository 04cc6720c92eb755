using System;
using System.IO;
using UnityEngine;

// Starts the game here: optional screen width and height, then one command a line from standard
// input. The data is read and saved in the copy of Assets beside the built program.
Screen.width = args.Length > 0 ? int.Parse(args[0]) : 800;
Screen.height = args.Length > 1 ? int.Parse(args[1]) : 600;
Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
var scene = new Scene();
Console.WriteLine(scene.State());
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        Console.WriteLine(scene.Run(line) ?? scene.State());
    }
    catch (Exception e)
    {
        Console.WriteLine($"{line}: {e.GetType().Name}: {e.Message}");
    }
}
