// The start's command reader and screen: it feeds typed input to the game the way Unity delivers
// keys, touch sticks and button presses, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Turns typed lines into the input the game reads, and reports the screen as text. Load resets the
/// host with a seed and prefs path, builds the scene and runs one frame. Execute has to come after
/// Load, because most commands reach sim or its current player. Held and pressed keys go into
/// Input's shared sets before the host runs frames, so the game reads them as key state. Show walks
/// the host's object list twice: once for active widgets under the GUI root, and once for colliders
/// near the player. It then empties the recorded sounds and opened links, so each call reports only
/// what happened since the previous one.
/// </summary>
public static class Commands {
	/// <summary>
	/// Set by Load and null until then.
	/// </summary>
	public static SimManager sim;

	/// <summary>Empties the world, builds the scene and runs its first frame.</summary>
	public static void Load(int seed, string prefsPath){
		Host.Reset(seed, prefsPath);
		sim = Scene.Build();
		Host.Step();
	}

	/// <summary>Runs one typed command; "#" starts a comment.</summary>
	public static void Execute(string line, TextWriter output){
		// Only the text before the first '#' is split, and runs of spaces or tabs collapse. For
		// example, "hold W+A 2 # run" gives the words hold, W+A and 2.
		string[] words = line.Split('#')[0].Split(new char[]{' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0){
			return;
		}
		// Only the command word is lowercased. Arguments keep their case, so a button name has to
		// match its method name exactly.
		switch(words[0].ToLower()){
		case "hold":
			// Keys joined by '+' are held together while the host runs for the given number, then
			// removed from the held set. A key that was already held before the command is removed
			// as well.
			KeyCode[] keys = words[1].Split('+').Select(Key).ToArray();
			Input.held.UnionWith(keys);
			Host.Run(Number(words[2]));
			Input.held.ExceptWith(keys);
			break;
		case "press":
			Input.pressed.Add(Key(words[1]));
			Host.Step();
			break;
		case "click":
			// The target is the first of sim and the player for which Host.FindMethod finds the
			// name. Because sim is checked first, a name found on both goes to sim.
			GameObject button = new MonoBehaviour[]{ sim, sim.curPlayer }.Where(b => Host.FindMethod(b.GetType(), words[1], 0) != null).Select(b => b.gameObject).FirstOrDefault();
			if(button == null){
				output.WriteLine("no button " + words[1]);
			}else if(Scene.buttons.ContainsKey(words[1]) && !Scene.Find(Scene.buttons[words[1]]).activeInHierarchy){
				output.WriteLine("button " + words[1] + " is hidden");
			}else if(Scene.locks.ContainsKey(words[1]) && Scene.Find(Scene.locks[words[1]]).activeInHierarchy){
				output.WriteLine("button " + words[1] + " is locked");
			}else{
				// One frame is stepped after the message so that its effects show up in the next
				// Show.
				button.SendMessage(words[1]);
				Host.Step();
			}
			break;
		case "stick":
			// Any word other than full or speed selects the turn stick. No frame runs here, so the
			// new position is first read by the next command that steps or runs frames.
			UIJoystick stick = words[1] == "full" ? sim.curPlayer.fullJoystick : words[1] == "speed" ? sim.curPlayer.speedJoystick : sim.curPlayer.turnJoystick;
			stick.position = new Vector2(Number(words[2]), Number(words[3]));
			break;
		case "wait":
			Host.Run(Number(words[1]));
			break;
		case "show":
			output.Write(Show());
			break;
		default:
			// Echoes the whole trimmed line, including any comment part.
			output.WriteLine("unknown command: " + line.Trim());
			break;
		}
	}

	private static KeyCode Key(string name){
		// Names are matched without regard to case, so "w" and "W" give the same key.
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	private static float Number(string text){
		// Invariant culture makes "0.5" parse the same on any system locale.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>What the screen shows: the live widgets, the player, what is near, sounds, day and rain.</summary>
	public static string Show(){
		StringWriter screen = new StringWriter(CultureInfo.InvariantCulture);
		screen.WriteLine("== {0:0.00} s", Time.time);
		Transform gui = ((GameObject)Scene.Get(sim, "allGUIObjects")).transform;
		foreach(GameObject go in Host.objects){
			// Only active objects whose chain of parents reaches the GUI root count as on screen.
			if(!go.activeInHierarchy || !UnderGUI(go.transform, gui)){
				continue;
			}
			TweenAlpha fade = go.GetComponent<TweenAlpha>();
			// A widget without TweenAlpha counts as fully opaque. An alpha below 1 is printed as a
			// suffix on each of its lines.
			float alpha = fade != null ? fade.value : 1f;
			string suffix = alpha < 1f ? string.Format(CultureInfo.InvariantCulture, " (alpha {0:0.00})", alpha) : "";
			List<string> values = new List<string>();
			foreach(Component c in go.components){
				if(c is UILabel){
					values.Add(((UILabel)c).text);
				}else if(c is UISlider){
					values.Add(((UISlider)c).sliderValue.ToString("0.00", CultureInfo.InvariantCulture));
				}else if(c is UISprite && ((UISprite)c).enabled){
					UISprite sprite = (UISprite)c;
					// A sprite prints its name, its fill only when below 1, and its local position
					// only when that is not the origin. For example, a lock at (10,0,0) prints
					// "lock at (10, 0, 0)".
					values.Add(sprite.spriteName + (sprite.fillAmount < 1f ? sprite.fillAmount.ToString(" 'fill' 0.00", CultureInfo.InvariantCulture) : "")
						+ (go.transform.localPosition.magnitude > 0f ? " at " + go.transform.localPosition : ""));
				}else if(c is HUDText){
					// Only HUD entries whose until time is still ahead are listed.
					values.AddRange(((HUDText)c).entries.Where(e => e.until > Time.time).Select(e => e.text));
				}
			}
			// A faded object with no readable widget still gets one line, so its name and alpha
			// show.
			if(values.Count == 0 && fade != null){
				values.Add("");
			}
			// A fully transparent object prints nothing, even when it is active.
			if(alpha > 0f){
				foreach(string value in values){
					screen.WriteLine("  {0}: {1}{2}", go.name, value, suffix);
				}
			}
		}
		PlayerController player = sim.curPlayer;
		Transform p = player.transform;
		screen.WriteLine("player: {0} heading {1:0} clip {2} alive {3} swimming {4} fov {5:0}", p.position, p.eulerAngles.y,
			((Animation)Scene.Get(player, "animationBody")).clip, Scene.Get(player, "isAlive"), Scene.Get(player, "isSwimming"), Camera.main.fieldOfView);
		foreach(GameObject go in Host.objects){
			// Lists active root objects with a collider within 30 units of the player, leaving out
			// the player and the terrain.
			if(go.activeInHierarchy && go.transform.parent == null && go != player.gameObject && go.collider != null
				&& go.GetComponent<Terrain>() == null && Vector3.Distance(go.transform.position, p.position) <= 30f){
				EnemyAggressiveScript animal = go.GetComponent<EnemyAggressiveScript>();
				screen.WriteLine("  {0} [{1}] {2}{3}", go.name, go.tag, go.transform.position,
					animal == null ? "" : animal.dead ? " dead" : string.Format(CultureInfo.InvariantCulture, " health {0:0}%", 100 * animal.GetCurHealthPercentage()));
			}
		}
		// Repeated sounds are counted by name. For example, played [bite, roar, bite] prints "bite
		// x2, roar", with groups in order of first play.
		screen.WriteLine("sounds: " + string.Join(", ", AudioSource.played.GroupBy(s => s).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key)));
		AudioSource.played.Clear();
		foreach(string url in Application.opened){
			screen.WriteLine("opened: " + url);
		}
		Application.opened.Clear();
		screen.WriteLine((sim.isDaytime ? "day" : "night") + ((bool)Scene.Get(sim, "isRaining") ? ", rain" : ", no rain"));
		return screen.ToString();
	}

	private static bool UnderGUI(Transform t, Transform gui){
		// Walks up the parents until it meets the GUI root or runs out of parents.
		return t == gui || (t.parent != null && UnderGUI(t.parent, gui));
	}
}
