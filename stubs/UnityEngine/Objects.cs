// Stand-in for the Unity engine's objects: GameObject with Unity 4's active flags, its components, Transform and MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class HideInInspector : Attribute { }
	
	public class Object
	{
		public string name;
		
		internal Object Clone() { return (Object)MemberwiseClone(); }
		
		// copies a prefab GameObject, its components and children, and wakes the copy at once
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Copy(null);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			Engine.Wake(copy);
			return copy;
		}
		
		public static void DontDestroyOnLoad(Object target) { Engine.kept.Add((GameObject)target); }
	}
	
	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		
		// active in the hierarchy; setting it sets this object's own flag
		public bool active {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.active); }
			set { activeSelf = value; Engine.Wake(this); }
		}
		
		public void SetActiveRecursively(bool state)
		{
			foreach(Transform child in transform.children) {
				child.gameObject.SetActiveRecursively(state);
			}
			active = state;
		}
		
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		
		/// <summary>
		/// Unlike Unity, which runs Awake and OnEnable at once when a script is added to an active
		/// object, this stub sends nothing here. Those calls come when Engine.Wake reaches the
		/// object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
		
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		
		// calls the method of that name on every live script of this object
		public void SendMessage(string methodName, object value = null)
		{
			foreach(MonoBehaviour script in components.OfType<MonoBehaviour>().ToList()) {
				if(script.live && script.enabled) {
					Engine.Send(script, methodName, value);
				}
			}
		}
		
		// a name, or a path from the scene's root such as "/UI/BtnPause"; only active objects are found
		public static GameObject Find(string name)
		{
			GameObject found = name.Contains('/')
				? Transform.FindPath(Engine.Roots(), name.TrimStart('/'))?.gameObject
				: Engine.objects.FirstOrDefault(o => o.name == name && o.active);
			return found != null && found.active ? found : null;
		}
		
		public static GameObject FindWithTag(string tag) { return Engine.objects.FirstOrDefault(o => o.tag == tag && o.active); }
		
		internal GameObject Copy(Transform parent)
		{
			// The copy keeps the prefab's name unchanged, whereas Unity adds "(Clone)" to it.
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			foreach(Component component in components.Where(c => !(c is Transform))) {
				Component copied = (Component)component.Clone();
				copied.gameObject = copy;
				copy.components.Add(copied);
			}
			foreach(Transform child in transform.children) {
				child.gameObject.Copy(copy.transform);
			}
			return copy;
		}
	}
	
	public class Component : Object
	{
		public GameObject gameObject;
		
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public string tag { get { return gameObject.tag; } }
		
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}
	
	// positions are x and y in world units; a child's position is its parent's plus its local position
	public class Transform : Component
	{
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		
		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
		
		public Transform root { get { return parent == null ? this : parent.root; } }
		
		public Vector3 position {
			// Rotation and scale play no part here, unlike Unity, where they shape a child's world
			// position.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		
		public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }
		
		// a child's path, or from the scene's root when it starts with "/"
		public Transform Find(string name)
		{
			return name.StartsWith("/") ? FindPath(Engine.Roots(), name.Substring(1)) : FindPath(children, name);
		}
		
		internal static Transform FindPath(IEnumerable<Transform> within, string path)
		{
			Transform found = null;
			foreach(string part in path.Split('/')) {
				found = within.FirstOrDefault(t => t.gameObject.name == part);
				if(found == null) {
					return null;
				}
				within = found.children;
			}
			return found;
		}
	}
	
	public class Behaviour : Component
	{
		public bool enabled = true;
	}
	
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;
		
		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Call(this, methodName, Time.time + time)); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(c => c.script == this && c.methodName == methodName); }
	}
}
