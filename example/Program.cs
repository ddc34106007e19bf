// The start: does Unity's part for the game. It builds the scene, then reads one command a line
// from standard input (see README) until the input ends or the game quits.
using System;
using UnityEngine;

public static class Program {
	public static void Main(string[] args){
		int seed = Environment.TickCount;
		string prefsPath = "player.prefs";
		for(int i = 0; i + 1 < args.Length; i += 2){
			if(args[i] == "--seed"){
				seed = int.Parse(args[i + 1]);
			}else if(args[i] == "--prefs"){
				prefsPath = args[i + 1];
			}
		}
		Commands.Load(seed, prefsPath);
		string line;
		while(!Application.quitting && (line = Console.ReadLine()) != null){
			Commands.Execute(line, Console.Out);
		}
		Console.WriteLine(Application.quitting ? "The game quit." : "End of input.");
	}
}
