// Starts the game in its menu and plays each line of standard input as what a player does.
var commands = new Commands(System.Console.Out);
string line;
while ((line = System.Console.ReadLine()) != null)
{
    commands.Run(line);
}
