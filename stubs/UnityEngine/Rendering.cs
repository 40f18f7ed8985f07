// Stand-in for the Unity engine: rendering and sound records. Nothing is drawn or heard; what is set is kept,
// and what is played is listed for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width, height;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		Color[] Pixels { get { return pixels ?? (pixels = new Color[width * height]); } }

		// Outside the texture the coordinates wrap, or are clamped, as the wrap mode says.
		public Color GetPixel(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp)
			{
				x = Mathf.Clamp(x, 0, width - 1);
				y = Mathf.Clamp(y, 0, height - 1);
			}
			else
			{
				x = (x % width + width) % width;
				y = (y % height + height) % height;
			}
			return Pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color; }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		/// <summary>
		/// Does nothing in this stub; Unity uploads the changed pixels to the graphics card here.
		/// </summary>
		public void Apply() { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader in this stub; Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
			floats = new Dictionary<string, float>(source.floats);
		}
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		int[] tris = new int[0];
		public Bounds bounds;
		public int[] triangles { get { return tris; } set { tris = value; RecalculateBounds(); } }

		public void RecalculateBounds()
		{
			Bounds b = new Bounds { min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue };
			foreach (Vector3 v in vertices)
				for (int i = 0; i < 3; i++)
				{
					b.min[i] = Mathf.Min(b.min[i], v[i]);
					b.max[i] = Mathf.Max(b.max[i], v[i]);
				}
			bounds = b;
		}
		/// <summary>
		/// Empty in this stub, which keeps no normals; Unity computes them from the triangles.
		/// </summary>
		public void RecalculateNormals() { }

		// A unit cube about the origin, its faces wound to be seen from outside.
		internal static Mesh Cube()
		{
			List<Vector3> verts = new List<Vector3>();
			List<int> tris = new List<int>();
			foreach (Vector3 n in new Vector3[] { Vector3.up, Vector3.down, Vector3.left, Vector3.right, Vector3.forward, Vector3.back })
			{
				Vector3 v = n.y == 0 ? Vector3.up : Vector3.forward, u = Vector3.Cross(n, v), c = n / 2;
				int i = verts.Count;
				verts.AddRange(new Vector3[] { c - u / 2 - v / 2, c - u / 2 + v / 2, c + u / 2 + v / 2, c + u / 2 - v / 2 });
				tris.AddRange(new int[] { i, i + 1, i + 2, i, i + 2, i + 3 });
			}
			// The UVs stay all zero, unlike Unity's cube, which maps the texture across each face.
			Mesh mesh = new Mesh { name = "Cube", vertices = verts.ToArray(), uv = new Vector2[verts.Count] };
			mesh.triangles = tris.ToArray();
			return mesh;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Reading mesh returns the shared mesh itself in this stub; Unity gives the filter its own
		/// copy on first access.
		/// </summary>
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool receiveShadows = true;
		public Material sharedMaterial;
		[NonSerialized]
		bool instanced;
		// As Unity: the first use of material gives this renderer its own copy.
		public Material material
		{
			get
			{
				if (!instanced)
					sharedMaterial = sharedMaterial == null ? new Material(Shader.Find("Standard")) : new Material(sharedMaterial);
				instanced = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		public LightShadows shadows = LightShadows.Soft;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying = true;
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.tag == "MainCamera")
						return c;
				return null;
			}
		}
		float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Ray ViewportPointToRay(Vector3 p)
		{
			Vector3 local = new Vector3((2 * p.x - 1) * TanHalf * Aspect, (2 * p.y - 1) * TanHalf, 1);
			// The ray starts at the camera's position in this stub; Unity starts it on the near
			// clip plane.
			return new Ray(transform.position, transform.TransformDirection(local));
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformDirection(p - transform.position);
			return new Vector3((local.x / (local.z * TanHalf * Aspect) + 1) / 2 * Screen.width, (local.y / (local.z * TanHalf) + 1) / 2 * Screen.height, local.z);
		}
	}

	public class AnimationClip : Object
	{
		public float length = 1;
	}

	public class AnimationState
	{
		public float speed = 1;
		public float length;
		internal float time;
		internal int frame;
		internal void Advance()
		{
			time += (Host.frame - frame) * Time.deltaTime * speed;
			frame = Host.frame;
		}
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;
		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { length = clip.length, time = clip.length }; }
		public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }
		public bool Play(string animation)
		{
			playing = this[animation];
			if (playing == null)
				return false;
			playing.time = 0;
			playing.frame = Host.frame;
			return true;
		}
		public bool isPlaying
		{
			get
			{
				if (playing == null)
					return false;
				playing.Advance();
				return playing.time < playing.length;
			}
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		void Played(string how, AudioClip c) { Host.sounds.Add(how + " " + (c == null ? "nothing" : c.name) + " at volume " + volume.ToString("0.##") + " (" + name + ")"); }
		public void Play() { Played("play", clip); }
		/// <summary>
		/// The delay is ignored, and the sound is listed as played at once.
		/// </summary>
		public void PlayDelayed(float delay) { Played("play", clip); }
		public void PlayOneShot(AudioClip c) { Played("one shot", c); }
	}
}
