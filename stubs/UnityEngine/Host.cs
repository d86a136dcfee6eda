// Part of the plain stand-in for the Unity engine, and not a Unity API: the host's part that Unity's
// player does, for the example and the tests. It steps frames, holds the keys of a frame, sends the
// quit message and empties the scene.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		private static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

		public static void Step(params KeyCode[] keysHeld) { Step(Vector2.zero, keysHeld); }

		// One frame: Start where it is due, FixedUpdate while time runs, Update, then coroutines.
		public static void Step(Vector2 mouseMovement, params KeyCode[] keysHeld)
		{
			Input.heldBefore = Input.held;
			Input.held = new HashSet<KeyCode>(keysHeld);
			Input.mouseMovement = mouseMovement;

			foreach (MonoBehaviour script in Scripts())
				if (!script.started && IsLive(script))
				{
					script.started = true;
					script.Send("Start");
				}
			if (Time.timeScale > 0f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				foreach (MonoBehaviour script in Scripts())
					if (IsLive(script))
						script.Send("FixedUpdate");
			}
			foreach (MonoBehaviour script in Scripts())
				if (IsLive(script))
					script.Send("Update");
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> coroutine in coroutines.ToArray())
				if (!IsLive(coroutine.Key) || !coroutine.Value.MoveNext())
					coroutines.Remove(coroutine);
		}

		public static void Quit()
		{
			foreach (MonoBehaviour script in Scripts())
				script.Send("OnApplicationQuit");
		}

		// Drops every object without messages, so that the next run starts clean.
		public static void Reset()
		{
			foreach (GameObject gameObject in GameObject.all.ToArray())
				gameObject.Remove(false);
			coroutines.Clear();
			SceneManager.Reset();
			Input.held.Clear();
			Input.heldBefore.Clear();
			Time.timeScale = 1f;
			Time.fixedTime = 0f;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
		}

		private static MonoBehaviour[] Scripts()
		{
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
		}

		private static bool IsLive(MonoBehaviour script) { return script && script.gameObject.activeInHierarchy; }
	}
}
