// Plain stand-in for the Unity engine (UnityEngine), not Unity's code: time, input, logging, files,
// JSON, asset bundles, scenes and UI types, with only the members the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The types are dropped, so adding a component here never adds the components it requires,
		/// unlike Unity, which adds them with it.
		/// </summary>
		public RequireComponent(params Type[] types) { }
	}

	public enum KeyCode { Space, Escape, W, A, S, D, E, F, LeftShift, LeftControl }

	public static class Time
	{
		internal const float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float fixedTime { get; internal set; }
	}

	// The keys and mouse movement that the host holds for the current frame.
	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
		internal static Vector2 mouseMovement;

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && heldBefore.Contains(key); }

		public static float GetAxis(string axisName)
		{
			// Any other axis name gives 0 here, where Unity throws for an axis that is not set up.
			return axisName == "Mouse X" ? mouseMovement.x : axisName == "Mouse Y" ? mouseMovement.y : 0f;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		public static string streamingAssetsPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets"); } }
	}

	// Public and [SerializeField] fields only; a plain string or number gives an empty object.
	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldResolver() };

		public static string ToJson(object obj)
		{
			return obj is string || obj.GetType().IsPrimitive ? "{}" : JsonConvert.SerializeObject(obj, settings);
		}

		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

		private class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))).Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = property.Writable = true;
				return property;
			}
		}
	}

	// Every asset is a blank placeholder game object outside the scene, since the art is missing.
	public class AssetBundle : Object
	{
		public static AssetBundle LoadFromFile(string path)
		{
			path = path.Replace('\\', Path.DirectorySeparatorChar);
			if (File.Exists(path))
				return new AssetBundle { name = Path.GetFileName(path) };
			Debug.LogError("Unable to open archive file: " + path);
			return null;
		}

		/// <summary>
		/// Any name gives an object here, where Unity returns null for an asset the bundle does not
		/// hold.
		/// </summary>
		public T LoadAsset<T>(string assetName) where T : Object { return new GameObject(assetName, false) as T; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public class Scene
	{
		public string name { get; internal set; }
		public bool isLoaded { get; internal set; }

		// Rooms have no content, since scenes are not written: only the main scene holds objects.
		public GameObject[] GetRootGameObjects()
		{
			return this == SceneManager.main ? GameObject.all.Where(g => g.transform.parent == null).ToArray() : new GameObject[0];
		}
	}

	public static class SceneManager
	{
		internal static Scene main = new Scene { name = "Main", isLoaded = true };
		internal static Dictionary<string, Scene> rooms = new Dictionary<string, Scene>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return main; }

		public static Scene GetSceneByName(string name)
		{
			Scene room;
			return rooms.TryGetValue(name, out room) ? room : new Scene { name = name };
		}

		// Every room is loaded additively and at once.
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Scene room = GetSceneByName(sceneName);
			// Any name loads here, and sceneLoaded is raised before the call returns, whereas
			// Unity finishes the load in the next frame.
			room.isLoaded = true;
			rooms[sceneName] = room;
			if (sceneLoaded != null)
				sceneLoaded(room, mode);
		}

		/// <summary>
		/// Unlike Unity's, this finishes at once and returns no AsyncOperation.
		/// </summary>
		public static void UnloadSceneAsync(string sceneName) { GetSceneByName(sceneName).isLoaded = false; }

		internal static void Reset()
		{
			rooms.Clear();
			sceneLoaded = null;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public Color color;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
