// Stand-ins for Unity's rendering, audio, animation, particles, physics picking and art assets
// (the Unity engine is not here): they keep what is set on them and draw or play nothing.
// Physics raycasts hit the object the host named in its last click, when it has a Collider.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		[SerializeField] byte[] m_image = new byte[0];
		public int width, height;
		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public bool LoadImage(byte[] data)
		{
			m_image = data ?? new byte[0];
			return true;
		}
		public byte[] EncodeToPNG() => (byte[])m_image.Clone();
	}

	public class AudioClip : Object { }
	public class Font : Object { }
	public class RuntimeAnimatorController : Object { }

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = 2000;
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_material;
		[SerializeField] public bool enabled = true;
		public Material material
		{
			get { return m_material ?? (m_material = new Material { name = name }); }
			set { m_material = value; }
		}
		public Material[] materials
		{
			get { return new Material[] { material }; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}

	// A clip of the Animator: the state a trigger of that name enters, its length in seconds at
	// speed 1, whether it loops, and the animation events it sends to its object on the way.
	[System.Serializable]
	public class AnimatorClip
	{
		public string state;
		public float length = 1f;
		public bool loop;
		public AnimatorEvent[] events = new AnimatorEvent[0];
	}

	[System.Serializable]
	public class AnimatorEvent
	{
		public float time;
		public string function;
		public string arg;
	}

	// Keeps its triggers. A trigger enters the state of that name unless it is already there; the
	// state's clip (set in the view), if it has one, then plays over game time at speed, sending
	// its events to the object as SendMessage does (the way animation events reach scripts).
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		public AnimatorClip[] clips = new AnimatorClip[0];
		AnimatorClip m_clip;
		float m_time;

		public void SetTrigger(string name)
		{
			AnimatorClip clip = System.Array.Find(clips, c => string.Equals(c.state, name, System.StringComparison.OrdinalIgnoreCase));
			if (clip == m_clip) return;
			m_clip = clip;
			m_time = 0f;
			if (clip != null) Fire(-1f, 0f);
		}
		public void ResetTrigger(string name) { }

		void Update()
		{
			AnimatorClip clip = m_clip;
			if (clip == null || clip.length <= 0f || (!clip.loop && m_time >= clip.length)) return;
			float from = m_time;
			m_time += Time.deltaTime * speed;
			while (clip == m_clip && m_time >= clip.length)
			{
				Fire(from, clip.length);
				if (!clip.loop || clip != m_clip) { if (clip == m_clip) m_time = clip.length; return; }
				m_time -= clip.length;
				from = -1f;
				Fire(from, 0f);
				from = 0f;
			}
			if (clip == m_clip) Fire(from, m_time);
		}

		// Sends the events of the current clip timed in (from, to], stopping if one changes state.
		void Fire(float from, float to)
		{
			AnimatorClip clip = m_clip;
			foreach (AnimatorEvent e in clip.events)
			{
				if (clip != m_clip || !enabled || !gameObject.activeInHierarchy) return;
				if (e.time > from && e.time <= to && (e.time < clip.length || to >= clip.length))
				{
					if (e.arg == null) gameObject.SendMessage(e.function, SendMessageOptions.DontRequireReceiver);
					else gameObject.SendMessage(e.function, e.arg, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public class AnimationState { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1f;
		public void Play() { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		// The first enabled camera of the running world.
		public static Camera main
		{
			get
			{
				foreach (Object o in Engine.Running(typeof(Camera)))
					if (((Camera)o).enabled) return (Camera)o;
				return null;
			}
		}
		public Ray ScreenPointToRay(Vector3 position) => new Ray(position, Vector3.forward);
	}

	public class Terrain : Behaviour
	{
		public bool drawTreesAndFoliage = true;
	}

	public class Collider : Component
	{
		[SerializeField] public bool enabled = true;

		// Hit when this is the clicked object's collider.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || m_destroyed || !m_gameObject.Running || !ReferenceEquals(Physics.s_clickTarget, m_gameObject)) return false;
			hitInfo.collider = this;
			hitInfo.point = transform.position;
			return true;
		}
	}

	public class BoxCollider : Collider { }

	public static class Physics
	{
		internal static GameObject s_clickTarget;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			GameObject target = s_clickTarget;
			if (!Object.Alive(target) || !target.Running) return false;
			foreach (Collider c in target.GetComponents<Collider>())
				if (c.Raycast(ray, out hitInfo, float.MaxValue)) return true;
			return false;
		}
	}

	public class LightmapData
	{
		public Texture2D lightmapFar;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}
}
