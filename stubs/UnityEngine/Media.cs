// Stand-in for the game engine's media components (its 4.x scripting API): renderers, materials,
// sprites, lights, cameras, sound, particles, animation and GUI text. Nothing is drawn: values are
// stored, and each clip played prints one line, as the speakers would give it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Color color
		{
			get => GetColor("_Color");
			set => SetColor("_Color", value);
		}

		public void SetColor(string propertyName, Color value) => properties[propertyName] = value;

		public Color GetColor(string propertyName) => properties.TryGetValue(propertyName, out object value) ? (Color)value : Color.white;

		public void SetFloat(string propertyName, float value) => properties[propertyName] = value;

		internal Material Clone()
		{
			Material copy = new Material();
			foreach(KeyValuePair<string, object> pair in properties)
				copy.properties[pair.Key] = pair.Value;
			return copy;
		}
	}

	public class Renderer : Component
	{
		Material own;

		public Material material
		{
			// The first read makes a blank Material; Unity instead returns the renderer's own copy
			// of its shared material, with that material's values.
			get => own ??= new Material();
			set => own = value;
		}
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Light : Behaviour
	{
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main => Scene.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public float pitch = 1f;
		public AudioClip clip;

		public void PlayOneShot(AudioClip clip)
		{
			if(clip != null)
				Console.WriteLine("sound " + name + ": " + clip.name);
		}

		public void Play() => PlayOneShot(clip);
	}

	public class ParticleSystem : Component
	{
		public Color startColor;
		public bool enableEmission = true;
		public int particleCount;
		public bool isPlaying;

		public void Emit(int count) => particleCount += count;

		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;
	}

	public class AnimationClip : Object
	{
	}

	public class AnimationState
	{
		public AnimationClip clip;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool isPlaying;

		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState state) ? state : null;

		public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState { clip = clip };

		public void Stop() => isPlaying = false;

		/// <summary>
		/// isPlaying stays true until Stop, unlike Unity, where it turns false once the clip ends.
		/// </summary>
		public bool Play(string animation)
		{
			isPlaying = states.ContainsKey(animation);
			return isPlaying;
		}
	}

	public class GUIText : Behaviour
	{
		public Color color;
	}
}
