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
		private const float gravity = 9.81f;

		internal static void Reset(){
			contacts.Clear();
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

		private static List<Collider> LiveColliders(){
			List<Collider> list = new List<Collider>();
			foreach(GameObject go in Host.objects.ToArray()){
				if(go.activeInHierarchy){
					foreach(Component c in go.components){
						Collider col = c as Collider;
						if(col != null && col.enabled && col.Radius >= 0){
							list.Add(col);
						}
					}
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
			foreach(GameObject go in Host.objects.ToArray()){
				Rigidbody body = go.rigidbody;
				if(body == null || body.isKinematic || !go.activeInHierarchy){
					continue;
				}
				if(body.useGravity){
					body.velocity.y -= gravity * dt;
				}
				Vector3 position = go.transform.position + body.velocity * dt;
				if(terrain != null && body.useGravity && position.y < terrain.groundY){
					position.y = terrain.groundY;
					body.velocity.y = 0;
				}
				go.transform.position = position;
			}

			List<Collider> colliders = LiveColliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < colliders.Count; ++i){
				for(int j = i + 1; j < colliders.Count; ++j){
					Collider a = colliders[i], b = colliders[j];
					if((a.isTrigger || b.isTrigger) && Root(a.transform) != Root(b.transform)
						&& Vector3.Distance(a.transform.position, b.transform.position) < Radius(a) + Radius(b)){
						now.Add((a, b));
					}
				}
			}
			foreach((Collider, Collider) pair in now){
				if(!contacts.Contains(pair)){
					Send(pair, "OnTriggerEnter");
				}
			}
			foreach((Collider, Collider) pair in contacts){
				// A collider that was switched off or whose object left the world sends no exit.
				if(!now.Contains(pair) && colliders.Contains(pair.Item1) && colliders.Contains(pair.Item2)){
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
