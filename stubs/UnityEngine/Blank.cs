// Stand-in for Unity's textures, sprites, audio, renderers, materials and shaders (the engine is not available
// here, nothing is drawn or heard): blank objects that keep the values they are given.
using System;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels = new Color[0];
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); }
		Texture2D() : this(8, 8, TextureFormat.ARGB32, false) { }
		internal void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public Color[] GetPixels() { return pixels; }

		// Only the size of a PNG or JPEG is read; a picture that is neither is Unity's 8x8 stand-in.
		internal static Texture2D FromImage(byte[] b)
		{
			if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P')
				return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23], TextureFormat.ARGB32, false);
			for (int i = 2; b.Length > 3 && b[0] == 0xFF && b[1] == 0xD8 && i + 9 < b.Length; i += 2 + (b[i + 2] << 8 | b[i + 3]))
				if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xC2) return new Texture2D(b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6], TextureFormat.ARGB32, false);
			return new Texture2D();
		}
	}

	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = new Color(1, 1, 1, 1);
		public Material(Shader shader) { this.shader = shader; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		// Unity hands out a material of its own when none was set.
		public Material material { get { return mat ?? (mat = new Material(Shader.Find("Diffuse"))); } set { mat = value; } }
		public bool castShadows, receiveShadows;
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}
	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class GUIText : Behaviour
	{
		public string text;
	}
}
