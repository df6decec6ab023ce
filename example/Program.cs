// Starts the game: one launch of the scene, then one typed command a line until the end of input
// or "quit", printing what the screen shows after each.
using System;

var game = new Game();
Console.WriteLine(game.Screen());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine(game.Run(line));
}
