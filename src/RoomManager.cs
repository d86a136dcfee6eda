using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads and unloads the rooms of the house as additive scenes. Plain class: GameManager calls its
/// OnEnable and OnDisable.
/// </summary>
public class RoomManager {

	public void OnEnable() {
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	public void OnDisable() {
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	public void ChangeRooms(List<string> roomsToLoad, List<string> roomsToUnload) {
		foreach(string room in roomsToLoad) {
			if(!SceneManager.GetSceneByName(room).isLoaded)
				SceneManager.LoadScene(room, LoadSceneMode.Additive);
		}

		foreach(string room in roomsToUnload) {
			if(SceneManager.GetSceneByName(room).isLoaded)
				SceneManager.UnloadSceneAsync(room);
		}
	}

	// The doors of a room that has just loaded are added to GameManager's list.
	private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
		EventManager.TriggerEvent(EVENT.UPDATE_DOOR_LIST);
	}
}
