// Stand-in for Unity's Time, Input, PlayerPrefs, Debug, Application and WaitForSeconds, part of the
// plain Unity replacement: Unity cannot be had here. Keys are set by the start, PlayerPrefs are kept
// in a file that the start chooses, and Application.OpenURL prints the address (no browser).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1f;
	}

	public enum KeyCode { None, W, A, S, D, H, J, K, L, Escape }

	/// <summary>Keys held, and keys pressed this frame, as the start sets them.</summary>
	public static class Input {
		public static HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key){ return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key){ return pressed.Contains(key); }
		public static bool GetKeyDown(string key){ return pressed.Contains((KeyCode)Enum.Parse(typeof(KeyCode), key, true)); }
	}

	/// <summary>Int preferences kept in a file, so that progress survives a restart.</summary>
	public static class PlayerPrefs {
		private static Dictionary<string, int> values = new Dictionary<string, int>();
		private static string filePath;

		public static void Load(string path){
			filePath = path;
			values.Clear();
			if(File.Exists(path)){
				foreach(string line in File.ReadAllLines(path)){
					int split = line.LastIndexOf('=');
					values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
				}
			}
		}
		private static void Save(){
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, int> pair in values){
				lines.Add(pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines(filePath, lines);
		}
		public static bool HasKey(string key){ return values.ContainsKey(key); }
		public static int GetInt(string key){ int value; return values.TryGetValue(key, out value) ? value : 0; }
		public static void SetInt(string key, int value){ values[key] = value; Save(); }
		public static void DeleteAll(){ values.Clear(); Save(); }
	}

	public static class Debug {
		public static void Log(object message){ Console.WriteLine("log: " + message); }
	}

	public static class Application {
		public static bool quitting;
		public static List<string> opened = new List<string>();
		public static void Quit(){ quitting = true; }
		public static void OpenURL(string url){
			opened.Add(url);
			Console.WriteLine("open: " + url);
		}
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds){ this.seconds = seconds; }
	}
}
