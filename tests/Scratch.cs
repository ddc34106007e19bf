using System.IO;
using Xunit;
public class Scratch {
	[Fact]
	public void Dump(){
		if(!File.Exists("/tmp/scratch.txt")) return;
		string[] parts = File.ReadAllText("/tmp/scratch.txt").Split("---\n");
		string prefs = Play.NewPrefs();
		if(parts[0].Trim().Length > 0) File.WriteAllText(prefs, parts[0]);
		int seed = int.Parse(parts[1].Trim());
		Play.Start("", prefs, seed);
		string output = "";
		for(int i = 2; i < parts.Length; ++i){
			string p = parts[i];
			if(p.StartsWith("at ")){ string[] w = p.Split(' '); Play.PlaceAt(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3])); }
			else if(p.StartsWith("face ")){ Play.Face(Play.Animal(p.Substring(5).Trim())); }
			else output += Play.Run(p);
		}
		File.WriteAllText("/tmp/scratch.out", output);
	}
}
