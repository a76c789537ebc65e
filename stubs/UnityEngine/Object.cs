// Stand-in for the game engine's scripting API (its 4.x form): objects, components and the transform
// hierarchy. The engine can't run here; this holds only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		internal readonly int id = ++lastId;
		internal bool destroyed;

		public virtual string name { get; set; }

		internal virtual bool IsGone => destroyed;

		// A destroyed object compares equal to null, as the engine's objects do.
		public static bool operator ==(Object a, Object b)
		{
			bool aGone = (object)a == null || a.IsGone;
			bool bGone = (object)b == null || b.IsGone;
			return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => o != null;

		public override bool Equals(object o) => ReferenceEquals(this, o);

		public override int GetHashCode() => id;

		/// <summary>
		/// Only a GameObject can be copied here; Unity also accepts a component and returns the
		/// matching component of the copy.
		/// </summary>
		public static Object Instantiate(Object original) => Scene.Copy((GameObject)original);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Scene.Copy((GameObject)original);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj) => Scene.destroyQueue.Add(obj);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Scene.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.go = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach(Component c in components)
				if(c is T found && !c.destroyed)
					return found;
			return null;
		}

		/// <summary>Only active objects are found.</summary>
		public static GameObject Find(string name) => Scene.objects.Find(o => o.name == name && o.activeInHierarchy);

		public void SendMessage(string methodName, object value = null)
		{
			foreach(Component c in components.ToArray())
				if(c is MonoBehaviour b)
					Scene.Call(b, methodName, value);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
		public Animation animation => GetComponent<Animation>();

		internal override bool IsGone => destroyed || go.destroyed;

		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	/// <summary>
	/// Position, scale and a rotation about z; the world position follows the parents' position,
	/// scale and rotation.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		float angle;

		public Quaternion localRotation
		{
			get => new Quaternion(angle);
			set => angle = value.angle;
		}

		float worldAngle => angle + (parentTransform == null ? 0f : parentTransform.worldAngle);

		Vector3 worldScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.worldScale, localScale);

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}

		/// <summary>Turns the transform so that its up axis points along the value.</summary>
		public Vector3 up
		{
			// Setter only; in Unity, up can also be read.
			set => angle = (float)(Math.Atan2(-value.x, value.y) * 180.0 / Math.PI) - (parentTransform == null ? 0f : parentTransform.worldAngle);
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public int childCount => children.Count;

		internal Vector3 TransformPoint(Vector3 local) => position + Rotated(Vector3.Scale(worldScale, local), worldAngle);

		internal Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 unrotated = Rotated(world - position, -worldAngle);
			Vector3 scale = worldScale;
			return new Vector3(unrotated.x / scale.x, unrotated.y / scale.y, unrotated.z / scale.z);
		}

		internal Vector3 WorldSize(Vector2 size)
		{
			Vector3 scale = worldScale;
			return new Vector3(Math.Abs(scale.x * size.x), Math.Abs(scale.y * size.y), 0f);
		}

		static Vector3 Rotated(Vector3 v, float degrees)
		{
			double r = degrees * Math.PI / 180.0;
			return new Vector3((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)), v.z);
		}

		/// <summary>
		/// Only the z angle is used; Unity also turns about x and y.
		/// </summary>
		public void Rotate(Vector3 eulerAngles) => angle += eulerAngles.z;

		/// <summary>
		/// Only a direct child's exact name matches; Unity also takes a path such as "a/b" to
		/// search deeper.
		/// </summary>
		public Transform Find(string name) => children.Find(c => c.name == name);

		public Transform FindChild(string name) => Find(name);

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
