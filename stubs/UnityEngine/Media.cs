// Stand-in for Unity's animation, sound, particles, camera, lights and render settings, part of the
// plain Unity replacement: Unity cannot be had here. There is no renderer and no sound device:
// these only remember what they were told to play or show.
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimationState {
		public float speed = 1f;
		public List<Transform> mixingTransforms = new List<Transform>();
		public void AddMixingTransform(Transform mix){
			mixingTransforms.Add(mix);
		}
	}

	/// <summary>Keeps the clip last played; it is playing while a clip is set.</summary>
	public class Animation : Behaviour {
		public string clip;
		private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string clipName] {
			get {
				if(!states.ContainsKey(clipName)){
					states[clipName] = new AnimationState();
				}
				return states[clipName];
			}
		}
		public bool isPlaying { get { return clip != null; } }
		public void CrossFade(string clipName, float fadeLength = 0.3f){ clip = clipName; }
		public void Blend(string clipName, float targetWeight = 1f, float fadeLength = 0.3f){ clip = clipName; }
		public void CrossFadeQueued(string clipName, float fadeLength){ clip = clipName; }
		public void Stop(){ clip = null; }
	}

	public class AudioClip : Object {
		public float length = 1f;
		public AudioClip(string name){ this.name = name; }
	}

	/// <summary>Records every clip played (no sound device); a source plays for its clip's length.</summary>
	public class AudioSource : Behaviour {
		public static List<string> played = new List<string>();
		public AudioClip clip;
		public float volume = 1f;
		private float playingUntil = -1f;

		public bool isPlaying { get { return Time.time < playingUntil; } }
		public void Play(){
			if(clip != null){
				played.Add(clip.name);
				playingUntil = Time.time + clip.length;
			}
		}
		public void Stop(){
			playingUntil = -1f;
		}
		public void PlayOneShot(AudioClip oneShot){
			played.Add(oneShot.name);
		}
		public static void PlayClipAtPoint(AudioClip oneShot, Vector3 position){
			played.Add(oneShot.name);
		}
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public class ParticleSystem : Component {
		public bool isPlaying;
		public void Play(){ isPlaying = true; }
		public void Stop(){ isPlaying = false; }
	}

	public enum CameraClearFlags { Skybox, Color }

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public Color backgroundColor;
		public CameraClearFlags clearFlags;

		/// <summary>The live camera tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach(GameObject go in Host.objects){
					if(go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null){
						return go.GetComponent<Camera>();
					}
				}
				return null;
			}
		}
	}

	public enum LightShadows { None, Soft }

	public class Light : Behaviour {
		public LightShadows shadows;
		public Color color;
		public float intensity = 1f;
	}

	public static class RenderSettings {
		public static Color ambientLight;
		public static Color fogColor;
		public static float fogEndDistance = 300f;
	}

	public static class QualitySettings {
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int level = 3;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges){
			level = index;
		}
	}

	public class Texture : Object {
		public Texture(string name){ this.name = name; }
	}

	public class Material : Object {
		public Texture mainTexture;
		public Material(string name){ this.name = name; }
	}
}
