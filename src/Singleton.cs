using UnityEngine;

/// <summary>
/// Instance is the one T in the scene; when there is none, a GameObject carrying it is created.
/// After the application quits it is null, so handlers that still run at shutdown can tell.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;
	private static bool isQuitting;

	public static T Instance {
		get {
			if(isQuitting)
				return null;

			// A destroyed instance equals null, so a new scene gets new instances.
			if(instance == null) {
				instance = FindObjectOfType<T>();
				if(instance == null)
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}

	private void OnApplicationQuit() {
		isQuitting = true;
	}
}
