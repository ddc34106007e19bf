// Stand-in for Unity's player loop, part of the plain Unity replacement: Unity cannot be had here.
// The start drives it: each Step is one 0.02 s frame that wakes and starts new scripts, runs
// FixedUpdate, the physics step, Update, the timers of Invoke and the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		public const float step = 0.02f;
		public static List<GameObject> objects = new List<GameObject>();
		// Every script, in the order it was added.
		internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		internal static List<Timer> invokes = new List<Timer>();
		internal static List<Timer> coroutines = new List<Timer>();
		private static int frame;
		private static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal class Timer {
			public MonoBehaviour owner;
			public string name;
			public float due;
			public IEnumerator routine;
		}

		/// <summary>Empties the world and resets the clock, the input and the engine's settings.</summary>
		public static void Reset(int seed, string prefsPath){
			objects.Clear();
			scripts.Clear();
			invokes.Clear();
			coroutines.Clear();
			Physics.Reset();
			frame = 0;
			Time.time = 0;
			Time.timeScale = 1f;
			Input.held.Clear();
			Input.pressed.Clear();
			AudioSource.played.Clear();
			AudioListener.volume = 1f;
			Application.opened.Clear();
			Application.quitting = false;
			QualitySettings.level = 3;
			RenderSettings.fogEndDistance = 300f;
			Random.InitState(seed);
			PlayerPrefs.Load(prefsPath);
		}

		public static void Run(float seconds){
			int frames = (int)Math.Round(seconds / step);
			for(int i = 0; i < frames && !Application.quitting; ++i){
				Step();
			}
		}

		public static void Step(){
			frame++;
			Time.time = frame * step;
			Time.deltaTime = step;
			Awaken();
			List<MonoBehaviour> live = LiveScripts();
			foreach(MonoBehaviour b in live){
				if(!b.started && b.enabled && IsLive(b)){
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach(MonoBehaviour b in live){
				if(b.started && b.enabled && IsLive(b)){
					CallLoop(b, 0);
				}
			}
			Physics.Simulate(step);
			foreach(MonoBehaviour b in LiveScripts()){
				if(b.started && b.enabled && IsLive(b)){
					CallLoop(b, 1);
				}
			}
			RunTimers();
			foreach(Timer c in coroutines.ToArray()){
				if(!IsLive(c.owner)){
					coroutines.Remove(c);
				}else if(Time.time >= c.due - 1e-4f && coroutines.Contains(c)){
					Resume(c);
				}
			}
			Input.pressed.Clear();
		}

		/// <summary>Calls Awake on the scripts of live objects that have not had it yet.</summary>
		internal static void Awaken(){
			foreach(MonoBehaviour b in LiveScripts()){
				if(!b.awoken){
					b.awoken = true;
					Call(b, "Awake");
				}
			}
		}

		private static void RunTimers(){
			while(true){
				Timer next = null;
				foreach(Timer t in invokes){
					if(t.due <= Time.time + 1e-4f && (next == null || t.due < next.due)){
						next = t;
					}
				}
				if(next == null){
					return;
				}
				invokes.Remove(next);
				if(!next.owner.destroyed){
					Call(next.owner, next.name);
				}
			}
		}

		internal static void Resume(Timer c){
			if(!c.routine.MoveNext()){
				coroutines.Remove(c);
				return;
			}
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.due = Time.time + (wait != null ? Math.Max(wait.seconds, step / 2) : step / 2);
		}

		private static bool IsLive(MonoBehaviour b){
			return !b.destroyed && b.gameObject.activeInHierarchy;
		}

		private static List<MonoBehaviour> LiveScripts(){
			scripts.RemoveAll(b => b.destroyed);
			return scripts.FindAll(b => b.gameObject.activeInHierarchy);
		}

		private static void Call(MonoBehaviour b, string methodName){
			MethodInfo m = FindMethod(b.GetType(), methodName, 0);
			if(m != null){
				m.Invoke(b, null);
			}
		}

		// A script type's Update and FixedUpdate, looked up once.
		private static Dictionary<Type, MethodInfo[]> loops = new Dictionary<Type, MethodInfo[]>();
		private static void CallLoop(MonoBehaviour b, int which){
			MethodInfo[] m;
			if(!loops.TryGetValue(b.GetType(), out m)){
				m = new MethodInfo[]{ FindMethod(b.GetType(), "FixedUpdate", 0), FindMethod(b.GetType(), "Update", 0) };
				loops[b.GetType()] = m;
			}
			if(m[which] != null){
				m[which].Invoke(b, null);
			}
		}

		/// <summary>The named method, private ones too, with that many parameters, or null.</summary>
		public static MethodInfo FindMethod(Type type, string methodName, int parameters){
			(Type, string, int) key = (type, methodName, parameters);
			MethodInfo found;
			if(!methods.TryGetValue(key, out found)){
				for(Type t = type; t != null && found == null; t = t.BaseType){
					foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
						if(m.Name == methodName && m.GetParameters().Length == parameters){
							found = m;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}
	}
}
