// Part of a stand-in for the Unity engine (not Unity): application, time, settings, cameras and the
// components that only hold their values (renderers, materials, textures, text, particles).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Quit, OpenURL and ExternalCall only add a line to Host.Log here, unlike Unity, which quits
	/// the player, opens the page or calls a script function in the web page.
	/// </summary>
	public static class Application
	{
		public static bool isWebPlayer { get { return Host.isWebPlayer; } }
		public static bool isEditor { get { return Host.isEditor; } }
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Happens at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Host.Write("Application.LoadLevel(" + name + ")");
			Host.levelToLoad = name;
		}

		public static void Quit() { Host.Write("Application.Quit()"); }
		public static void OpenURL(string url) { Host.Write("Application.OpenURL(" + url + ")"); }

		public static void ExternalCall(string functionName, params object[] args)
		{
			Host.Write("Application.ExternalCall(" + string.Join(", ", new object[] { functionName }.Concat(args)) + ")");
		}
	}

	public static class Debug
	{
		/// <summary>
		/// A null message throws here, unlike Unity, which logs "Null".
		/// </summary>
		public static void Log(object message) { Host.Write(message.ToString()); }
		/// <summary>
		/// These draw nothing here, unlike Unity, which shows the lines in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	/// <summary>Kept in memory.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue) { return values.ContainsKey(key) ? (int)values[key] : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static float GetFloat(string key, float defaultValue) { return values.ContainsKey(key) ? (float)values[key] : defaultValue; }
		public static void SetFloat(string key, float value) { values[key] = value; }
	}

	public static class QualitySettings
	{
		internal const int defaultLevel = 3;
		static int _level = defaultLevel;

		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }

		public static int GetQualityLevel() { return _level; }
		public static void SetQualityLevel(int index) { _level = (int)Mathf.Clamp(index, 0, names.Length - 1); }
		public static void IncreaseLevel() { SetQualityLevel(_level + 1); }
		public static void DecreaseLevel() { SetQualityLevel(_level - 1); }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public RenderTexture targetTexture { get; set; }

		/// <summary>The first active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Host.objects.Where(go => go.activeInHierarchy && go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		public static Camera mainCamera { get { return main; } }

		/// <summary>A perspective ray through a pixel of the screen, or of the target texture.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float w = targetTexture != null ? targetTexture.width : Screen.width;
			float h = targetTexture != null ? targetTexture.height : Screen.height;
			float t = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 direction = new Vector3((position.x / w * 2 - 1) * t * w / h, (position.y / h * 2 - 1) * t, 1);
			return new Ray(transform.position, transform.rotation * direction);
		}
	}

	/// <summary>A camera effect that the stand-in does not draw.</summary>
	public sealed class FlareLayer : Behaviour
	{
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		/// <summary>
		/// The contents only become the name here, unlike Unity, which compiles them as shader
		/// source.
		/// </summary>
		public Material(string contents) { name = contents; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
