// The example host: plays the engine's part. It builds the game's scenes, starts at Start, and
// reads one command a line from standard input, running frames between them (see Host.Execute).
string line;
Host.Start();
while ((line = System.Console.ReadLine()) != null && Host.Execute(line))
{
}
