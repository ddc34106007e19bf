// Stand-in for Unity's physics (Rigidbody, colliders, Physics.Raycast, Terrain), part of the plain
// Unity replacement: Unity cannot be had here and there is no physics engine. A non-kinematic body's
// velocity moves it every step and gravity pulls it down to the flat terrain. Colliders are taken as
// spheres (radius times scale); when two overlap and one is a trigger, OnTriggerEnter and
// OnTriggerExit reach the scripts of both objects. Nothing collides solidly.
using System.Collections.Generic;

namespace UnityEngine {
	public enum RigidbodyConstraints { None, FreezeRotation }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
	}

	public class ConstantForce : Behaviour {}

	/// <summary>A collider without a radius (the terrain's) takes no part in overlaps.</summary>
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		internal virtual float Radius { get { return -1; } }
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
		internal override float Radius { get { return radius; } }
	}

	public class CapsuleCollider : Collider {
		public float radius = 0.5f;
		internal override float Radius { get { return radius; } }
	}

	/// <summary>Flat ground, flatHeight above the terrain object.</summary>
	public class Terrain : Behaviour {
		public float flatHeight;
		public static Terrain activeTerrain {
			get {
				foreach(GameObject go in Host.objects){
					Terrain t = go.GetComponent<Terrain>();
					if(t != null && go.activeInHierarchy){
						return t;
					}
				}
				return null;
			}
		}
		/// <summary>The ground's height over the terrain object, as in Unity.</summary>
		public float SampleHeight(Vector3 worldPosition){
			return flatHeight;
		}
		internal float groundY { get { return transform.position.y + flatHeight; } }
	}

	public static class Physics {
		private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		private static List<Collider> known = new List<Collider>();
		// Every body and every collider with a radius, live or not.
		internal static List<Component> all = new List<Component>();
		private const float gravity = 9.81f;

		internal static void Reset(){
			contacts.Clear();
			known.Clear();
			all.Clear();
		}

		/// <summary>Hits enabled colliders of live objects (not one the ray starts in) and the terrain, nearest first.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance){
			hitInfo = new RaycastHit();
			float nearest = distance;
			Terrain terrain = Terrain.activeTerrain;
			if(terrain != null && ray.direction.y < 0){
				float t = (ray.origin.y - terrain.groundY) / -ray.direction.y;
				if(t >= 0 && t <= nearest){
					nearest = t;
					hitInfo.collider = terrain.collider;
				}
			}
			foreach(Collider c in LiveColliders()){
				Vector3 toCenter = c.transform.position - ray.origin;
				float r = Radius(c);
				float along = Vector3.Dot(toCenter, ray.direction);
				float offSquared = Vector3.Dot(toCenter, toCenter) - along * along;
				if(toCenter.magnitude > r && along > 0 && offSquared <= r * r){
					float t = along - (float)System.Math.Sqrt(r * r - offSquared);
					if(t <= nearest){
						nearest = t;
						hitInfo.collider = c;
					}
				}
			}
			hitInfo.distance = nearest;
			return (object)hitInfo.collider != null;
		}

		// The colliders of live objects as of the last physics step; a ray checks that they are still on.
		private static List<Collider> LiveColliders(){
			List<Collider> list = new List<Collider>();
			foreach(Collider c in known){
				if(c.enabled && !c.destroyed && c.gameObject.activeInHierarchy){
					list.Add(c);
				}
			}
			return list;
		}
		private static float Radius(Collider c){
			Vector3 s = c.transform.lossyScale;
			return c.Radius * Mathf.Max(System.Math.Abs(s.x), Mathf.Max(System.Math.Abs(s.y), System.Math.Abs(s.z)));
		}
		private static Transform Root(Transform t){
			return t.parent == null ? t : Root(t.parent);
		}

		/// <summary>One physics step: moves bodies, then sends trigger enter and exit events.</summary>
		internal static void Simulate(float dt){
			Terrain terrain = Terrain.activeTerrain;
			known.Clear();
			all.RemoveAll(c => c.destroyed);
			foreach(Component c in all.ToArray()){
				if(!c.gameObject.activeInHierarchy){
					continue;
				}
				Rigidbody body = c as Rigidbody;
				if(body == null){
					known.Add((Collider)c);
				}else if(!body.isKinematic){
					if(body.useGravity){
						body.velocity.y -= gravity * dt;
					}
					Vector3 position = c.transform.position + body.velocity * dt;
					if(terrain != null && body.useGravity && position.y < terrain.groundY){
						position.y = terrain.groundY;
						body.velocity.y = 0;
					}
					c.transform.position = position;
				}
			}

			// Each collider's sphere and root, worked out once for the step.
			List<Collider> colliders = LiveColliders();
			int count = colliders.Count;
			Vector3[] centers = new Vector3[count];
			float[] radii = new float[count];
			Transform[] roots = new Transform[count];
			bool[] triggers = new bool[count];
			for(int i = 0; i < count; ++i){
				triggers[i] = colliders[i].isTrigger;
				centers[i] = colliders[i].transform.position;
				radii[i] = Radius(colliders[i]);
				roots[i] = Root(colliders[i].transform);
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < count; ++i){
				for(int j = i + 1; j < count; ++j){
					if(triggers[i] || triggers[j]){
						float dx = centers[i].x - centers[j].x, dy = centers[i].y - centers[j].y, dz = centers[i].z - centers[j].z;
						float reach = radii[i] + radii[j];
						if(dx * dx + dy * dy + dz * dz < reach * reach && !ReferenceEquals(roots[i], roots[j])){
							now.Add((colliders[i], colliders[j]));
						}
					}
				}
			}
			foreach((Collider, Collider) pair in now){
				if(!contacts.Contains(pair)){
					Send(pair, "OnTriggerEnter");
				}
			}
			HashSet<Collider> on = new HashSet<Collider>(colliders);
			foreach((Collider, Collider) pair in contacts){
				// A collider that was switched off or whose object left the world sends no exit.
				if(!now.Contains(pair) && on.Contains(pair.Item1) && on.Contains(pair.Item2)){
					Send(pair, "OnTriggerExit");
				}
			}
			contacts = now;
		}
		private static void Send((Collider, Collider) pair, string message){
			pair.Item1.gameObject.SendMessage(message, pair.Item2);
			pair.Item2.gameObject.SendMessage(message, pair.Item1);
		}
	}
}
