using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game through the start's scene and command reader, as a player does.</summary>
public static class Play {
	public static string NewPrefs(){
		return Path.Combine(Path.GetTempPath(), "horse-" + Guid.NewGuid().ToString("N") + ".prefs");
	}

	/// <summary>A fresh prefs file that holds these saved lines.</summary>
	public static string Saved(string prefs){
		string path = NewPrefs();
		File.WriteAllText(path, prefs);
		return path;
	}

	/// <summary>The last screen of a run's output.</summary>
	public static string Last(string screen){
		return screen.Substring(screen.LastIndexOf("=="));
	}

	/// <summary>Starts the game on a prefs file (a fresh one unless given) and runs the commands.</summary>
	public static string Start(string commands = "", string prefs = null, int seed = 1){
		Commands.Load(seed, prefs ?? NewPrefs());
		return Run(commands);
	}

	public static string Run(string commands){
		StringWriter output = new StringWriter();
		foreach(string line in commands.Split('\n')){
			Commands.Execute(line, output);
		}
		return output.ToString();
	}

	public static SimManager Sim { get { return Commands.sim; } }
	public static PlayerController Player { get { return Commands.sim.curPlayer; } }

	public static object Field(object target, string name){
		return Scene.Get(target, name);
	}

	public static void SetField(object target, string name, object value){
		target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>Puts the player at a place, facing along +z: the walk there is the walking job's.</summary>
	public static void PlaceAt(float x, float z, float heading = 0f){
		Player.transform.position = new Vector3(x, 0, z);
		Player.transform.eulerAngles = new Vector3(0, heading, 0);
		Host.Step();
	}

	/// <summary>The nearest live spawned animal with that name.</summary>
	public static GameObject Animal(string name){
		GameObject found = null;
		foreach(GameObject go in Host.objects){
			if(go.name == name + "(Clone)" && go.activeInHierarchy && (found == null
				|| Vector3.Distance(go.transform.position, Player.transform.position) < Vector3.Distance(found.transform.position, Player.transform.position))){
				found = go;
			}
		}
		return found;
	}

	/// <summary>Puts the player 2 units in front of an object, facing it.</summary>
	public static void Face(GameObject target){
		PlaceAt(target.transform.position.x, target.transform.position.z - 2f);
	}
}
