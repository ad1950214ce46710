// Stand-in for Unity's rendering, particles, animation and sound, written for HamsterX. It draws no picture:
// renderers keep their materials, a screenshot is a blank PNG, and a sound played is a printed line.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine {
	public class Mesh : Object { }

	public class Material : Object {
		public Color color = Color.white;
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material shared;
		bool own;

		// Like Unity, the first read gives the renderer its own copy of the material.
		public Material material {
			get {
				if (!own && shared != null) shared = new Material { name = shared.name, color = shared.color };
				own = true;
				return shared;
			}
			set { shared = value; own = false; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; } = true;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
	}

	public class Camera : Behaviour {
		public RenderTexture targetTexture;
		/// <summary>
		/// The camera's enabled flag is not checked here, whereas Unity gives the first enabled
		/// camera with the tag.
		/// </summary>
		public static Camera main { get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); } }
		/// <summary>
		/// Draws nothing here, where Unity renders the camera's view into its target.
		/// </summary>
		public void Render() { }
	}

	public class RenderTexture : Object {
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { }
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Object {
		readonly int width, height;
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }

		/// <summary>
		/// Leaves the texture unchanged, unlike Unity, which copies pixels from the active render
		/// target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		// A valid PNG of the texture's size; nothing is rendered, so every pixel is black.
		public byte[] EncodeToPNG() {
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new MemoryStream();
			header.Write(BigEndian(width), 0, 4);
			header.Write(BigEndian(height), 0, 4);
			header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", header.ToArray());
			var pixels = new MemoryStream();
			using (var z = new ZLibStream(pixels, CompressionLevel.Optimal))
				z.Write(new byte[(width * 3 + 1) * height], 0, (width * 3 + 1) * height);
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

		static void Chunk(Stream png, string type, byte[] data) {
			byte[] body = type.Select(c => (byte)c).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			png.Write(BigEndian(data.Length), 0, 4);
			png.Write(body, 0, body.Length);
			png.Write(BigEndian((int)~crc), 0, 4);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public void Play() { Console.WriteLine("♪ " + (clip == null ? "(no clip)" : clip.name) + (loop ? " (loop)" : "")); }
		public void Stop() { Console.WriteLine("♪ " + (clip == null ? "(no clip)" : clip.name) + " stops"); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Console.WriteLine("♪ " + clip.name); }
	}
}
