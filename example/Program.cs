using System;
using System.Globalization;

// The game's start: loads build index N (the first argument, 2 by default), then carries out one
// command a line from standard input: "wait SECONDS", "NAME MEMBER [VALUE]" or "print NAME PATH".
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
GameScene.Begin(args.Length > 0 ? int.Parse(args[0]) : 2);
string line;
while ((line = Console.ReadLine()) != null)
{
    GameScene.Command(line);
}
