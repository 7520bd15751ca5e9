// Starts the game and reads commands, one a line, from standard input (see README.md).
using System;

var host = new GameHost();
for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
{
    Console.WriteLine("> " + line);
    try
    {
        Console.Write(host.Execute(line));
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
}
