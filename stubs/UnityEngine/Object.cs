// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
// Unity is this game's host and cannot be had here: this plain replacement holds only what the
// game calls. There is no renderer: objects only keep their state. An object is live (updated,
// colliding, running coroutines) only while it and every parent are active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {}

	public class Object {
		private string objectName;
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b){
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b){ return !(a == b); }
		public override bool Equals(object other){ return base.Equals(other); }
		public override int GetHashCode(){ return base.GetHashCode(); }

		/// <summary>
		/// Copies a GameObject with its children and components at the root. Fields that point inside
		/// the copied hierarchy point to the copies; arrays and lists are copied.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			// The original is cast to GameObject, so passing a component throws
			// InvalidCastException here; Unity would clone that component's whole object and
			// return the component's copy.
			GameObject copy = CopyTree((GameObject)original, null, map, sources);
			foreach(Component source in sources){
				Component target = (Component)map[source];
				for(Type t = source.GetType(); t != typeof(Component); t = t.BaseType){
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
						// Every instance field not marked NonSerialized is copied, private ones
						// without SerializeField too; Unity copies only serialized fields, so here
						// a clone keeps values that Unity would reset.
						if(!f.IsDefined(typeof(NonSerializedAttribute))){
							f.SetValue(target, Remap(f.GetValue(source), map));
						}
					}
				}
			}
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Host.Awaken();
			return copy;
		}
		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources){
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.SetActive(source.activeSelf);
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach(Component c in source.components){
				if(!(c is Transform)){
					map[c] = copy.AddComponent(c.GetType());
					sources.Add(c);
				}
			}
			for(int i = 0; i < source.transform.childCount; ++i){
				CopyTree(source.transform.GetChild(i).gameObject, copy.transform, map, sources);
			}
			return copy;
		}
		private static object Remap(object value, Dictionary<Object, Object> map){
			Object obj = value as Object;
			if((object)obj != null){
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			if(value is Array){
				Array array = (Array)((Array)value).Clone();
				for(int i = 0; i < array.Length; ++i){
					array.SetValue(Remap(array.GetValue(i), map), i);
				}
				return array;
			}
			if(value is IList && value.GetType().IsGenericType){
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in (IList)value){
					list.Add(Remap(item, map));
				}
				return list;
			}
			return value;
		}

		/// <summary>
		/// Destruction happens at once: the object compares equal to null and leaves Host.objects
		/// immediately, whereas Unity waits until the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj){
			GameObject go = obj as GameObject;
			if((object)go != null){
				for(int i = go.transform.childCount - 1; i >= 0; --i){
					Destroy(go.transform.GetChild(i).gameObject);
				}
				go.transform.parent = null;
				foreach(Component c in go.components){
					c.destroyed = true;
				}
				Host.objects.Remove(go);
			}else if(obj is Component){
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			obj.destroyed = true;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		private bool active = true;
		private Transform myTransform;

		public GameObject(string name){
			this.name = name;
			myTransform = AddComponent<Transform>();
			Host.objects.Add(this);
		}
		public Transform transform { get { return myTransform; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get {
				for(Transform t = myTransform; (object)t != null; t = t.parent){
					if(!t.gameObject.active || t.gameObject.destroyed){
						return false;
					}
				}
				return true;
			}
		}
		public void SetActive(bool value){
			// Only the flag changes; Unity would also call OnEnable or OnDisable on the object's
			// scripts, which never happens here.
			active = value;
		}
		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}
		public Component AddComponent(Type type){
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if(c is Rigidbody || (c is Collider && ((Collider)c).Radius >= 0)){
				Physics.all.Add(c);
			}else if(c is MonoBehaviour){
				Host.scripts.Add((MonoBehaviour)c);
			}
			return c;
		}
		public T GetComponent<T>(){
			foreach(Component c in components){
				if(c is T){
					return (T)(object)c;
				}
			}
			return default(T);
		}
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		/// <summary>Calls the named method, private ones too, on every script of this object.</summary>
		public void SendMessage(string methodName){
			Send(methodName, false, null);
		}
		public void SendMessage(string methodName, object value){
			Send(methodName, true, value);
		}
		/// <summary>
		/// A method name that no script has is skipped silently, whereas Unity's default options
		/// log an error for a message without a receiver.
		/// </summary>
		private void Send(string methodName, bool hasValue, object value){
			foreach(Component c in components.ToArray()){
				if(c is MonoBehaviour){
					MethodInfo m = Host.FindMethod(c.GetType(), methodName, hasValue ? 1 : 0);
					if(m != null){
						m.Invoke(c, hasValue ? new object[]{value} : null);
					}
				}
			}
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public Transform transform { get { return owner.transform; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Collider collider { get { return owner.collider; } }
		public AudioSource audio { get { return owner.GetComponent<AudioSource>(); } }
		public ConstantForce constantForce { get { return owner.GetComponent<ConstantForce>(); } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public T GetComponent<T>(){
			return owner.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	/// <summary>
	/// A game script. The host calls Awake once it is live, Start before its first Update, then
	/// FixedUpdate and Update every frame while it is live and enabled.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public void Invoke(string methodName, float time){
			Host.invokes.Add(new Host.Timer{ owner = this, name = methodName, due = Time.time + time });
		}
		public void CancelInvoke(){
			Host.invokes.RemoveAll(t => t.owner == this);
		}
		public void CancelInvoke(string methodName){
			Host.invokes.RemoveAll(t => t.owner == this && t.name == methodName);
		}
		/// <summary>
		/// Starts the named method. One that is not an iterator (it returns null) has then simply run
		/// once.
		/// </summary>
		public void StartCoroutine(string methodName){
			Run((IEnumerator)Host.FindMethod(GetType(), methodName, 0).Invoke(this, null), methodName);
		}
		public void StartCoroutine(IEnumerator routine){
			Run(routine, null);
		}
		public void StopCoroutine(string methodName){
			Host.coroutines.RemoveAll(c => c.owner == this && c.name == methodName);
		}
		private void Run(IEnumerator routine, string methodName){
			if(routine != null){
				Host.Timer coroutine = new Host.Timer{ owner = this, name = methodName, routine = routine };
				Host.coroutines.Add(coroutine);
				Host.Resume(coroutine);
			}
		}
	}
}
