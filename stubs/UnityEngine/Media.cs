// Stand-in for the game engine's sound, animation, rendering and camera components. Nothing is
// drawn or heard: they keep the state the game sets (volume, clip playing, animation state, colour)
// so that the host and tests can read it.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class AudioClip : Object { }

	public partial class AudioSource : Behaviour
	{
		public float volume = 1f;
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>The clip last started, by Play or PlayOneShot.</summary>
		public AudioClip lastPlayed { get; private set; }

		/// <summary>
		/// In Unity, isPlaying turns false when a clip that does not loop ends. Here it stays true
		/// until Stop is called.
		/// </summary>
		public void Play() { isPlaying = clip != null; lastPlayed = clip; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public partial class AnimationClip : Object { }

	public partial class AnimationState
	{
		public string name;
		public float speed = 1f;
		public WrapMode wrapMode;
	}

	public partial class Animation : Behaviour
	{
		[NonSerializedClone] private Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		/// <summary>The clip playing now, or null.</summary>
		public string current { get; private set; }
		private readonly Queue<string> _queued = new Queue<string>();

		internal override void ResetForClone(GameObject go)
		{
			base.ResetForClone(go);
			_states = new Dictionary<string, AnimationState>();
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// Unity's indexer gives null for a name with no clip. This stub makes and keeps a
				// new state for any name.
				if (!_states.TryGetValue(name, out s)) _states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		/// <summary>
		/// Unity's Play returns false when it cannot play the animation, for example when there is
		/// no clip. This stub always returns true.
		/// </summary>
		public bool Play(string animation) { current = animation; _queued.Clear(); return true; }
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// In Unity the queued clip starts after the current one ends. Here nothing takes clips off
		/// the queue, so current never moves on to them.
		/// </summary>
		public void CrossFadeQueued(string animation) { if (current == null) Play(animation); else _queued.Enqueue(animation); }
		public void Stop() { current = null; _queued.Clear(); }
	}

	public partial class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
	}

	public partial class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		private Material _material;

		/// <summary>This renderer's own copy of the shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (_material == null && sharedMaterial != null) _material = new Material(sharedMaterial);
				return _material;
			}
			set { _material = value; }
		}

		internal override void ResetForClone(GameObject go)
		{
			base.ResetForClone(go);
			if (_material != null && sharedMaterial == null) sharedMaterial = _material;
			_material = null;
		}
	}

	public partial class MeshRenderer : Renderer { }

	public partial class SkinnedMeshRenderer : Renderer { }

	public partial class ParticleSystem : Component
	{
		public float emissionRate;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public partial class Collider : Component
	{
		public bool enabled = true;
	}

	public partial class BoxCollider : Collider { }

	public partial class Texture : Object
	{
		public int width;
		public int height;
	}

	public partial class Texture2D : Texture
	{
		public byte[] bytes { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Keeps the image bytes; a PNG's size is read from its header.</summary>
		public bool LoadImage(byte[] data)
		{
			bytes = data;
			// Unity's LoadImage decodes the image and returns false for data it cannot decode.
			// Here any non-empty array gives true, and only a PNG header changes the size.
			if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return data.Length > 0;
		}
	}

	public partial class Camera : Behaviour
	{
		public Color backgroundColor = Color.black;
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 1f;

		/// <summary>The first live camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.LiveObjects())
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && go.tag == "MainCamera" && go.activeInHierarchy) return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		private float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = orthographic ? orthographicSize : Mathf.Max(p.z, 1e-4f) * (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return new Vector3(0.5f + p.x / (h * aspect) / 2f, 0.5f + p.y / h / 2f, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = orthographic ? orthographicSize : position.z * (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			Vector3 p = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * p;
		}
	}
}
