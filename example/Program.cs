using System;
using UnityEngine;

// Starts the game as the engine would, then plays it from commands typed one a line.
public static class Program
{
	public static void Main(string[] args)
	{
		Host host = new Host(args.Length > 0 ? args[0] : "PlayerPrefs.txt");
		host.Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			host.Run(line);
	}
}
