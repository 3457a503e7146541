// Stand-in for the Unity engine: the parts that the scripts set and read. They keep their state; nothing plays, animates or draws.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int frequency { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, frequency = frequency };
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop, even for a clip that does not loop, while in Unity it
		/// turns false when the clip ends. PlayScheduled ignores its time argument.
		/// </summary>
		public void Play() => isPlaying = true;
		public void PlayScheduled(double time) => isPlaying = true;
		public void Stop() => isPlaying = false;
		public override string ToString() => $"AudioSource({clip?.name} volume {volume}{(isPlaying ? " playing" : "")})";
	}

	public class Animator : Component
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetInteger(string name, int value) => parameters[name] = value;
		public void SetBool(string name, bool value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
		public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;

		internal override Component Clone()
		{
			Animator copy = (Animator)base.Clone();
			copy.parameters = new Dictionary<string, object>(parameters);
			return copy;
		}

		public override string ToString() => $"Animator({string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value))})";
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	public struct GradientAlphaKey
	{
		public float alpha, time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	public class Gradient
	{
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}
	}

	public class ParticleSystem : Component
	{
		public float time;
		public bool isPlaying { get; private set; }
		MinMaxGradient m_Color = new Gradient();

		public struct MinMaxGradient
		{
			public Gradient gradient;
			public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient { gradient = gradient };
		}

		public struct ColorOverLifetimeModule
		{
			internal ParticleSystem system;
			public MinMaxGradient color { get => system.m_Color; set => system.m_Color = value; }
		}

		public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { system = this };
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;

		// Leaves the system paused at time t, from the start when restart is set.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			time = restart ? t : time + t;
			isPlaying = false;
		}

		public override string ToString() => $"ParticleSystem({(isPlaying ? "playing" : "stopped")} alpha {m_Color.gradient.alphaKeys[0].alpha:F2})";
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader of that name, while Unity gives null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Material(Shader shader) { this.shader = shader; }
	}

	public class Renderer : Component
	{
		public Material material;
		public override string ToString() => $"{GetType().Name}({material?.name} alpha {material?.color.a:F2})";
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public Gradient colorGradient = new Gradient();
	}

	public class LineRenderer : Renderer
	{
		public float startWidth, endWidth;
		public Color startColor, endColor;
		Vector3[] positions = new Vector3[2];

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv;
		public int[] triangles;

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = null;
			triangles = null;
		}
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
	}

	public class Rigidbody : Component { }

	// Every collider is a box in world space.
	public abstract class Collider : Component
	{
		public bool isTrigger;
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		/// <summary>
		/// Ignores rotation, parent scale and the collider's own center and size, which Unity's
		/// BoxCollider applies.
		/// </summary>
		public override Bounds bounds => new Bounds { min = transform.position - transform.localScale / 2, max = transform.position + transform.localScale / 2 };
	}

	public class MeshCollider : Collider
	{
		public bool convex;

		public override Bounds bounds
		{
			get
			{
				// Vertices are used unscaled and unrotated.
				Vector3[] v = GetComponent<MeshFilter>()?.mesh.vertices ?? new Vector3[0];
				Vector3 p = transform.position;
				if (v.Length == 0)
					return new Bounds { min = p, max = p };
				return new Bounds {
					min = p + new Vector3(v.Min(a => a.x), v.Min(a => a.y), v.Min(a => a.z)),
					max = p + new Vector3(v.Max(a => a.x), v.Max(a => a.y), v.Max(a => a.z)) };
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		// The nearest collider that the ray crosses.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			// A ray that starts inside a box hits it at distance 0, while Unity's Raycast does not
			// report colliders that the ray starts inside.
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (Collider c in Engine.Components().OfType<Collider>())
				if (c.bounds.IntersectRay(ray, out float d) && d < hitInfo.distance)
					hitInfo = new RaycastHit { collider = c, distance = d };
			return hitInfo.collider != null;
		}
	}

	public class Camera : Component
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public int pixelWidth = 800, pixelHeight = 600;

		// Orthographic: the ray starts on the camera's plane under the pixel and runs along its forward.
		public Ray ScreenPointToRay(Vector3 pos)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * pixelWidth / pixelHeight;
			Vector3 offset = new Vector3((pos.x / pixelWidth * 2 - 1) * halfWidth, (pos.y / pixelHeight * 2 - 1) * halfHeight, 0);
			return new Ray(transform.position + transform.rotation * offset, transform.forward);
		}
	}
}
