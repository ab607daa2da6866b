// The Player: builds the scene, starts the app with the design given by the arguments, then reads
// commands from standard input (see README).
using System;

var host = new Host(args, Console.Out);
int frames = host.Start();
Console.WriteLine($"started after {frames} frames");
host.Run(Console.In);
