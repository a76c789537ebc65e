// Stand-in for the game engine's 2D physics (its 4.x scripting API): box colliders, bodies moved by
// their velocity, trigger messages, line casts and the layer collision matrix. No collision response:
// the game's characters move through CharacterController2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A box; its size and offset are scaled by the object's world scale.</summary>
	public class Collider2D : Component
	{
		public bool isTrigger;
		public Vector2 size = new Vector2(1f, 1f);
		public Vector2 offset;

		internal Vector3 center => transform.TransformPoint(offset);
		internal Vector3 extents => transform.WorldSize(size) / 2f;
		internal bool active => !IsGone && go.activeInHierarchy;

		/// <summary>How far the two boxes overlap on an axis (0 x, 1 y); negative when apart.</summary>
		internal float Overlap(Collider2D other, int axis)
		{
			float a = axis == 0 ? center.x : center.y, b = axis == 0 ? other.center.x : other.center.y;
			float ea = axis == 0 ? extents.x : extents.y, eb = axis == 0 ? other.extents.x : other.extents.y;
			return Math.Min(a + ea, b + eb) - Math.Max(a - ea, b - eb);
		}
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public Vector2 velocity;
		public float gravityScale = 1f;

		/// <summary>A force over one step on a body of mass 1; a kinematic body ignores it.</summary>
		public void AddForce(Vector2 force)
		{
			if(!isKinematic)
				velocity += force * Time.deltaTime;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 normal;

		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		const float gravity = -9.81f;
		static readonly bool[,] ignored = new bool[32, 32];
		internal static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		internal static List<Collider2D> ActiveColliders()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach(GameObject o in Scene.objects)
				foreach(Component c in o.components)
					if(c is Collider2D box && box.active)
						list.Add(box);
			return list;
		}

		/// <summary>
		/// The first collider of the mask's layers on the segment, one that holds the start point
		/// included.
		/// </summary>
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float nearest = float.MaxValue;
			foreach(Collider2D box in ActiveColliders())
			{
				if((layerMask & (1 << box.go.layer)) == 0)
					continue;
				float enter = 0f, exit = 1f;
				if(Slab(start.x, end.x, box.center.x, box.extents.x, ref enter, ref exit)
					&& Slab(start.y, end.y, box.center.y, box.extents.y, ref enter, ref exit) && enter < nearest)
				{
					nearest = enter;
					hit.collider = box;
				}
			}
			return hit;
		}

		static bool Slab(float from, float to, float center, float extent, ref float enter, ref float exit)
		{
			float d = to - from;
			if(Math.Abs(d) < 1e-9f)
				return Math.Abs(from - center) <= extent;
			float t1 = (center - extent - from) / d, t2 = (center + extent - from) / d;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
			return enter <= exit;
		}

		/// <summary>
		/// Dynamic bodies move by their velocity under gravity; two active colliders that begin to
		/// overlap, one of them a trigger and their layers not ignored, both get OnTriggerEnter2D.
		/// </summary>
		internal static void Step()
		{
			foreach(GameObject o in Scene.objects.ToArray())
			{
				Rigidbody2D body = o.GetComponent<Rigidbody2D>();
				if(body != null && !body.isKinematic && o.activeInHierarchy)
				{
					body.velocity += new Vector2(0f, gravity * body.gravityScale * Time.deltaTime);
					o.transform.position += (Vector3)(body.velocity * Time.deltaTime);
				}
			}
			List<Collider2D> boxes = ActiveColliders();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for(int i = 0; i < boxes.Count; i++)
			{
				for(int j = i + 1; j < boxes.Count; j++)
				{
					Collider2D a = boxes[i], b = boxes[j];
					if((a.isTrigger || b.isTrigger) && !ignored[a.go.layer, b.go.layer] && a.Overlap(b, 0) > 0f && a.Overlap(b, 1) > 0f)
						now.Add(a.id < b.id ? (a, b) : (b, a));
				}
			}
			foreach((Collider2D a, Collider2D b) in now)
			{
				if(overlaps.Contains((a, b)))
					continue;
				a.gameObject.SendMessage("OnTriggerEnter2D", b);
				b.gameObject.SendMessage("OnTriggerEnter2D", a);
			}
			overlaps = now;
		}
	}
}
