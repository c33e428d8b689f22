// Stand-in for the Unity engine: Time, Input, Screen, Camera, rendering (Renderer, Material, Mesh, Graphics) and audio.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public static class Time {
		public static float time { get; private set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1, fixedDeltaTime = 0.02f, maximumDeltaTime = 1 / 3f;
		internal static void Advance(float dt) {
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			deltaTime = Mathf.Min(dt, maximumDeltaTime) * timeScale;
			time += deltaTime;
		}
	}

	public static class Input {
		static bool down;
		public static Vector3 mousePosition { get; private set; }
		public static bool multiTouchEnabled = true;
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		internal static void SetMouse(bool mouseDown, Vector3 position) { down = mouseDown; mousePosition = position; }
	}

	public static class Screen {
		/// <summary>
		/// The screen is fixed at 640×960 in this stub, while Unity reports the real window or
		/// display size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}

	public class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5, depth, nearClipPlane = 0.3f, farClipPlane = 1000, fieldOfView = 60;
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public float aspect { get { return pixelWidth / pixelHeight; } }
		/// <summary>
		/// Always projects orthographically, even when orthographic is false, where Unity would use
		/// a perspective projection.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v) { return transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * orthographicSize * aspect, (v.y * 2 - 1) * orthographicSize, v.z); }
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(l.x / (orthographicSize * aspect) / 2 + 0.5f, l.y / orthographicSize / 2 + 0.5f, l.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
		public int sortingOrder;
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object {
		Dictionary<string, object> values = new Dictionary<string, object>();
		public Material(string contents) { }
		/// <summary>
		/// Returns true only for properties set through this stub; Unity checks the material's
		/// shader.
		/// </summary>
		public bool HasProperty(string property) { return values.ContainsKey(property); }
		public void SetFloat(string property, float value) { values[property] = value; }
		public Vector2 mainTextureOffset { get { object v; return values.TryGetValue("_MainTex_Offset", out v) ? (Vector2)v : Vector2.zero; } set { values["_MainTex_Offset"] = value; } }
	}

	public class Mesh : Object {
		Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
		Vector2[] uvArray = new Vector2[0];
		int[] triangleArray = new int[0];
		public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])normalArray.Clone(); } set { normalArray = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvArray.Clone(); } set { uvArray = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])triangleArray.Clone(); } set { triangleArray = (int[])value.Clone(); } }
		public int vertexCount { get { return vertexArray.Length; } }
	}

	public static class Graphics {
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) {
			// Only writes a line to standard error and draws nothing, unlike Unity, which renders
			// the mesh.
			Console.Error.WriteLine("drawmesh " + mesh.vertexCount + " vertices at " + position + " angle " + rotation.eulerAngles.z.ToString("F0") + " material " + (material != null ? material.name : "none") + " layer " + layer);
		}
	}

	public sealed class AudioClip : Object {
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour {
		float end = -1;
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute;
		public bool isPlaying { get { return isActiveAndEnabled && end >= 0 && (loop || Time.realtimeSinceStartup < end); } }
		public void Play() {
			if (clip == null || !isActiveAndEnabled) return;
			end = Time.realtimeSinceStartup + clip.length / Mathf.Abs(pitch);
			if (!mute) Console.Error.WriteLine("sound " + clip.name + " " + volume.ToString("0.##") + " " + pitch.ToString("0.##"));
		}
		public void Stop() { end = -1; }
	}
}
