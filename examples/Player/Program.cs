// The host example's entry point: `dotnet run --project examples/Player [-- editor] [--data DIR]` builds the scenes,
// starts the game (or the editor), then runs the commands read from standard input, one a line, printing each result.
using System;
using Player;

string dataDir = ".";
int scene = 0;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "editor") scene = 1;
    else if (args[i] == "--data" && i + 1 < args.Length) dataDir = args[++i];
    else { Console.Error.WriteLine("usage: Player [editor] [--data DIR]"); return 2; }
}

Host host = new Host(dataDir);
Console.Write(host.Start(scene));
string line;
while (!host.Quit && (line = Console.ReadLine()) != null)
{
    // Blank lines and # comments let a command file explain itself.
    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
    Console.Write(host.Do(line));
}
return 0;
