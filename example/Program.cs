// The start: loads the level, shows its first frame, then runs one command a line from standard input.
using System;
using System.Globalization;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
Level.Load(args);
Console.Write(Commands.Run("wait 0.02"));
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.Write(Commands.Run(line));
}
