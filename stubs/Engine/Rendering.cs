// Stand-in for UnityEngine's scene components: cameras, lights, renderers, materials, textures, sprites, fonts, animators, particles.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras) if (c.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera[] allCameras
		{
			get
			{
				var l = new System.Collections.Generic.List<Camera>();
				foreach (Camera c in PlayerLoop.Cameras) if (c.enabled && c.go.Live) l.Add(c);
				return l.ToArray();
			}
		}

		float Focal { get { return Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float f = l.z == 0 ? 0 : Focal / l.z;
			return new Vector3(Screen.width * 0.5f + l.x * f, Screen.height * 0.5f + l.y * f, l.z);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			var d = new Vector3((s.x - Screen.width * 0.5f) / Focal, (s.y - Screen.height * 0.5f) / Focal, 1f);
			return new Ray(transform.position, transform.rotation * d);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0);
		public Material sharedMaterial = new Material((Shader)null);
		bool instanced;

		public Material material
		{
			get { if (!instanced && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); instanced = true; } return sharedMaterial; }
			set { sharedMaterial = value; instanced = true; }
		}
		/// <summary>
		/// Only one material is returned or kept, whereas Unity returns and accepts every material
		/// on the renderer.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
	}

	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; }
	public class TrailRenderer : Renderer { public float time = 5f; }

	public class Shader : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		System.Collections.Generic.Dictionary<string, Vector2> offsets = new System.Collections.Generic.Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; color = source.color; shader = source.shader;
			offsets = new System.Collections.Generic.Dictionary<string, Vector2>(source.offsets);
		}
		/// <summary>
		/// The texture is ignored and not stored, whereas Unity assigns it to the named shader
		/// property; SetTextureScale likewise drops its value.
		/// </summary>
		public void SetTexture(string propertyName, Texture texture) { }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; offsets.TryGetValue(propertyName, out v); return v; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// Placeholder art is blank but opaque.
		public Color GetPixel(int x, int y) { return Color.white; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
		public Rect rect { get; internal set; }
		public Rect textureRect { get { return rect; } }
		public Vector4 border { get; internal set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		/// <summary>
		/// The pivot and pixelsPerUnit are ignored and border is left at zero, whereas Unity stores
		/// all three on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
		}
	}

	public class Font : Object
	{
		public Material material = new Material((Shader)null);
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class LightmapData
	{
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime { get; internal set; }
		public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
	}

	// Each state lasts one second of Animator time; normalizedTime keeps counting past 1.
	public class Animator : Behaviour
	{
		public string state = "";
		public float speed = 1f;
		float time;

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (float.IsNegativeInfinity(normalizedTime)) { if (stateName != state) time = 0; } else time = normalizedTime;
			state = stateName;
		}
		public void Update(float deltaTime) { time += deltaTime * speed; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state, normalizedTime = time }; }
	}

	public class ParticleSystem : Component
	{
		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public bool enabled { get { return ps.enableEmission; } set { ps.enableEmission = value; } }
		}
		public bool isPlaying = true;
		public bool enableEmission = true;
		public EmissionModule emission { get { return new EmissionModule { ps = this }; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
