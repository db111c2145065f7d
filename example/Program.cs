// The example program does the engine's part of starting the game: it builds the level in code and
// runs frames of 1/60 s from the commands it reads on standard input, one a line (see README.md).
using System;

Level.Build ();
string line;
while ((line = Console.ReadLine ()) != null)
	Commands.Run (line, Console.Out);
