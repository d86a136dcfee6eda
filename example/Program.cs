using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FMOD.Studio;
using UnityEngine;

/// <summary>
/// Does Unity's part and no more: builds the objects of the main scene, then runs one frame per line
/// of standard input. A line names the keys held in that frame, or a GAME_STATE sent as the menu's
/// buttons would, or a public method of IntroOutro called as the animations' events would.
/// </summary>
public static class Program {
	public static void Main() {
		GameObject managers = new GameObject("--- Managers ---");
		managers.AddComponent<EventManager>();
		GameManager gameManager = managers.AddComponent<GameManager>();
		gameManager.ScenesToLoadAtNewGame.Add("Intro");
		gameManager.ScenesToUnloadAtNewGame.Add("MenuRoom");
		AudioManager audioManager = managers.AddComponent<AudioManager>();
		managers.AddComponent<InputManager>();
		new GameObject("MenuCamera");
		// A child of the managers, so that the main menu, which empties the scene, keeps it.
		GameObject introOutro = new GameObject("IntroOutro");
		introOutro.transform.SetParent(managers.transform);
		introOutro.AddComponent<Animator>();
		introOutro.AddComponent<IntroOutro>();

		string panel = "none";
		EventManager.AddListener<string>(EVENT.OPEN_UI, name => panel = name);

		string line;
		while((line = Console.ReadLine()) != null) {
			// As Unity's console does, an exception in the game's code is reported and play goes on.
			try {
				Host.Step(ReadFrame(line, introOutro));
			} catch(Exception e) {
				Console.WriteLine("error: " + e.Message);
			}

			string audio = string.Join(", ", audioManager.audioInstances.Select(kvp => {
				float volume;
				kvp.Value.getVolume(out volume);
				return kvp.Key + " " + volume;
			}));
			Console.WriteLine("{0} timeScale {1} UI {2} audio [{3}]", gameManager.GameState, Time.timeScale, panel, audio);
		}
		Host.Quit();
	}

	// Sends the states and calls the methods that the line names, and gives the keys it holds.
	private static KeyCode[] ReadFrame(string line, GameObject introOutro) {
		var keys = new List<KeyCode>();
		foreach(string word in line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
			GAME_STATE state;
			KeyCode key;
			if(Enum.TryParse(word, out state) && Enum.IsDefined(typeof(GAME_STATE), word))
				EventManager.TriggerEvent(EVENT.CHANGE_GAME_STATE, state);
			else if(typeof(IntroOutro).GetMethod(word, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) != null)
				introOutro.SendMessage(word);
			else if(Enum.TryParse(word, out key) && Enum.IsDefined(typeof(KeyCode), word))
				keys.Add(key);
			else
				Console.WriteLine("unknown word: " + word);
		}
		return keys.ToArray();
	}
}
