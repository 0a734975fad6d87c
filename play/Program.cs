// The start: a console host that does Unity's part. It starts on the title screen and reads typed
// commands from standard input, one a line (it works piped); each is echoed before its output.
using System;
using System.IO;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		Engine.Out = Console.Out;
		Host.Boot(Path.Combine(Directory.GetCurrentDirectory(), "save"));
		Console.WriteLine("Kanji RPG (free build). Commands: show, click NAME, key NAME, wait SECONDS, drag NAME DY, quit");
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			if (line.Trim() == "") continue;
			Console.WriteLine("> " + line.Trim());
			string output = Host.Run(line);
			if (output != "") Console.WriteLine(output);
		}
	}
}
