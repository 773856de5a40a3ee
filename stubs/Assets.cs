// Stand-in of the engine (not the engine itself): assets, audio, particles, renderers, cameras and
// GUI as plain state. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Font : Object { }

	public class PhysicMaterial : Object { }

	public class Mesh : Object
	{
		/// <summary>
		/// The array is handed out as it is, while Unity's vertices getter returns a fresh copy
		/// each time.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public int vertexCount => vertices.Length;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Texture mainTexture;

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
		public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out Vector2 o) ? o : Vector2.zero;
	}

	public class AudioClip : Object
	{
		/// <summary>Seconds that a clip plays when not looped.</summary>
		public float length = 1;
	}

	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake;
		public AudioRolloffMode rolloffMode;
		public float maxDistance = 500;
		[System.NonSerialized] bool playing;
		[System.NonSerialized] float startedAt;

		public bool isPlaying => playing && (loop || clip == null || Time.realtimeSinceStartup - startedAt < clip.length);

		public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
		public void Pause() => playing = false;
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying;

		public void Play(bool withChildren) => isPlaying = true;
		public void Stop(bool withChildren) => isPlaying = false;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		[System.NonSerialized] Material own;

		/// <summary>This renderer's own copy of the shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (own == null)
				{
					// The copy keeps the shared material's name and carries over only its main
					// texture, while Unity names it with " (Instance)" and copies every property,
					// texture offsets included.
					own = new Material { name = sharedMaterial == null ? "Material" : sharedMaterial.name };
					if (sharedMaterial != null) own.mainTexture = sharedMaterial.mainTexture;
				}
				return own;
			}
		}
	}

	public class Camera : Behaviour
	{
		public float fov = 60;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISkin
	{
		public Font font;
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;
		public static int depth;

		/// <summary>Nothing is drawn.</summary>
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}
}
