/*
 * Switches between the menu and play, driven by animation. SetNewGameActive hides the menu camera
 * and loads the Intro room. It swaps the UI to the HUD, sets the intro state and creates the
 * player. It spawns both monsters, hands out waypoints and then disables them. GoToMainMenu turns
 * the camera back on, loads Outro and opens the main menu. SkipIntro waits for Space and jumps
 * near the end of the intro.
 */
using System.Collections;
using System.Collections.Generic;
using FMOD;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroOutro : MonoBehaviour
{
	private EventInstance eventInstance;
	
	public void SetNewGameActive()
	{
		List<string> removeRoomNames = new List<string>();
		List<string> addRoomNames = new List<string>();
		addRoomNames.Add("Intro");

		Scene scene = SceneManager.GetActiveScene();
		GameObject[] rootObjects = scene.GetRootGameObjects();

		for (int i = 0; i < rootObjects.Length; i++)
		{
			if (rootObjects[i].name == "MenuCamera")
			{
				rootObjects[i].SetActive(false);
			}
		}
		
		// The lists are passed as addition first, then removal, as InteractableObject does.
		EventManager.TriggerEvent(EVENT.CHANGE_HOUSE_LAYOUT, addRoomNames, removeRoomNames);
		
		EventManager.TriggerEvent(EVENT.CLOSE_UI);
		EventManager.TriggerEvent(EVENT.OPEN_UI, "HUD");
		// The assignment inside the argument both sets GameManager's state and sends the new
		// value.
		EventManager.TriggerEvent(EVENT.CHANGE_GAME_STATE, GameManager.Instance.GameState = GAME_STATE.IN_INTRO);

		EventManager.TriggerEvent(EVENT.CREATE_PLAYER);
		EventManager.TriggerEvent(EVENT.UPDATE_DOOR_LIST);
		
		// Both monsters are spawned at fixed positions, given waypoints, then disabled before play
		// starts.
		EventManager.TriggerEvent(EVENT.MONSTER_ACTION, new MonsterActionParameters(MONSTER_ACTION.SPAWN, MONSTERS.OUTSIDER, new Vector3(10, 0, 0), new Vector3(0, 0, 0), true));
		EventManager.TriggerEvent(EVENT.MONSTER_ACTION, new MonsterActionParameters(MONSTER_ACTION.SPAWN, MONSTERS.OLD_LADY, new Vector3(12.5f, 0, -5), new Vector3(0, 180f, 0), true));

		EventManager.TriggerEvent(EVENT.UPDATE_MONSTER_WAYPOINTS, GameManager.Instance.Waypoints);
		EventManager.TriggerEvent(EVENT.MONSTER_ACTION, new MonsterActionParameters(MONSTER_ACTION.DISABLE, MONSTERS.OUTSIDER));
		EventManager.TriggerEvent(EVENT.MONSTER_ACTION, new MonsterActionParameters(MONSTER_ACTION.DISABLE, MONSTERS.OLD_LADY));

		// Time is set back to normal speed if it was changed.
		if (Time.timeScale != 1)
			Time.timeScale = 1;
	}

	public IEnumerator SkipIntro()
	{
		// Polled once per frame, so this must run through StartCoroutine.
		while (!Input.GetKeyDown(KeyCode.Space))
			yield return null;
		
		Animator anim = this.gameObject.GetComponent<Animator>();
		anim.speed = 0;
		// The IntroFade clip on layer 0 restarts at 97% through.
		anim.Play("IntroFade", 0, 0.97f);
		anim.speed = 1;

		// The INTRO audio's timeline position is set to 32000.
		EventManager.TriggerEvent(EVENT.SET_AUDIO_PARAMETER, "INTRO", "setTimelinePosition", 32000f);
	}

	public void StartOutroMusic()
	{
		EventManager.TriggerEvent(EVENT.PLAY_AUDIO, "event:/Ambience/OUTRO", false);
	}

	public void GoToMainMenu()
	{
		// Only "Outro" is added, in the first argument as in SetNewGameActive.
		List<string> removeRoomNames = new List<string>();
		List<string> addRoomNames = new List<string>();
		
		addRoomNames.Add("Outro");

		Scene scene = SceneManager.GetActiveScene();
		GameObject[] rootObjects = scene.GetRootGameObjects();

		for (int i = 0; i < rootObjects.Length; i++)
		{
			if (rootObjects[i].name == "Camera")
			{
				// The camera root object is reactivated for the menu.
				rootObjects[i].SetActive(true);
			}
		}
		
		EventManager.TriggerEvent(EVENT.CHANGE_HOUSE_LAYOUT, addRoomNames, removeRoomNames);
		
		EventManager.TriggerEvent(EVENT.CLOSE_UI);
		EventManager.TriggerEvent(EVENT.OPEN_UI, "MainMenu");
		EventManager.TriggerEvent(EVENT.CHANGE_GAME_STATE, GameManager.Instance.GameState = GAME_STATE.IN_MENU);
	}

}
