// The start: `dotnet run --project host [script]` runs the commands of the script file, or of standard input.
using System;
using System.IO;

Host.Start();
using (TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In)
	Host.RunScript(input, Console.Out);
Host.Stop();
