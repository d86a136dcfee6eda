/*
 * Plays, tracks and controls FMOD Studio event instances in response to messages sent through
 * EventManager, with OnEnable subscribing the four handlers and OnDisable removing them. Sounds
 * that are not one-shots are kept in audioInstances under the last segment of their event path, so
 * later stop and parameter messages must name them by that short key. One-shot sounds are started
 * and released without being stored. Update sets stored sounds to half volume while the pause menu
 * has time stopped, and restores full volume once time runs at normal speed.
 */
using FMOD.Studio;
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager> {
	/// <summary>
	/// Shared by both play handlers and OnSetAudioParameter, it holds the instance created or
	/// selected most recently, so a parameter message whose key matches nothing in audioInstances
	/// goes to that instance.
	/// </summary>
	private EventInstance eventInstance;

	public Dictionary<string, EventInstance> audioInstances = new Dictionary<string, EventInstance>();

	private bool isPaused;
	
	private void OnEnable() {
		EventManager.AddListener<string, bool>(EVENT.PLAY_AUDIO, OnPlayAudio);
		EventManager.AddListener<string, Vector3, bool>(EVENT.PLAY_3D_AUDIO, OnPlayAudio);
		EventManager.AddListener<string, STOP_AUDIO_ACTION>(EVENT.STOP_AUDIO, OnStopAudio);
		EventManager.AddListener<string, string, float>(EVENT.SET_AUDIO_PARAMETER, OnSetAudioParameter);
	}
	
	private void OnDisable() {
		EventManager.RemoveListener<string, bool>(EVENT.PLAY_AUDIO, OnPlayAudio);
		EventManager.RemoveListener<string, Vector3, bool>(EVENT.PLAY_3D_AUDIO, OnPlayAudio);
		EventManager.RemoveListener<string, STOP_AUDIO_ACTION>(EVENT.STOP_AUDIO, OnStopAudio);
		EventManager.RemoveListener<string, string, float>(EVENT.SET_AUDIO_PARAMETER, OnSetAudioParameter);
	}

	private void Update() {
		// Entering PAUSE_MENU sets Time.timeScale to 0, which meets this test and sets each stored
		// instance to 0.5. NOTE_VIEW also stops time but fails the state test, so volumes stay as
		// they are.
		if(Time.timeScale != 1f && !isPaused && Singleton<GameManager>.Instance.GameState == GAME_STATE.PAUSE_MENU) {
			foreach(KeyValuePair<string, EventInstance> kvp in audioInstances) {
				kvp.Value.setVolume(0.5f);
				isPaused = true;
			}
		} else if(Time.timeScale == 1f && isPaused) {
			foreach(KeyValuePair<string, EventInstance> kvp in audioInstances) {
				kvp.Value.setVolume(1f);
				isPaused = false;
			}
		}
	}

	private void OnPlayAudio(string eventPath, bool isOneShot) {
		if(eventPath != null) {
			eventInstance = RuntimeManager.CreateInstance(eventPath);
		
			// The key is the text after the last slash, so "event:/Ambience/INTRO" is stored as
			// "INTRO". Two paths with the same last segment collide, and the later instance takes
			// the place of the one held under that name.
			int lastSlashIndex = eventPath.LastIndexOf("/");
			string eventName = eventPath.Substring(lastSlashIndex + 1);

			if(!isOneShot)
				audioInstances[eventName] = eventInstance;
			
			eventInstance.start();

			// Releasing right after start lets FMOD destroy the instance once it finishes playing,
			// so one-shots need no later stop.
			if(isOneShot)
				eventInstance.release();
		}
	}

	private void OnPlayAudio(string eventPath, Vector3 position, bool isOneShot) {
		if(eventPath != null) {
			eventInstance = RuntimeManager.CreateInstance(eventPath);
			// The 3D position is set before start, so the sound begins at that point.
			eventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(position));

			int lastSlashIndex = eventPath.LastIndexOf("/");
			string eventName = eventPath.Substring(lastSlashIndex + 1);

			if(!isOneShot)
				audioInstances[eventName] = eventInstance;
			
			eventInstance.start();

			if(isOneShot)
				eventInstance.release();
		}
	}

	/// <summary>
	/// Keys are compared with eventPath as given, so callers pass the short name such as INTRO
	/// rather than the full path. STOP_ALL stops every stored instance with fade-out and empties
	/// the dictionary. REMOVE_FROM_LIST drops the matched entry after stopping it.
	/// </summary>
	private void OnStopAudio(string eventPath, STOP_AUDIO_ACTION action) {
		string eventName = "event";

		foreach(KeyValuePair<string, EventInstance> kvp in audioInstances) {
			if(kvp.Key == eventPath) {
				eventName = kvp.Key;

				kvp.Value.stop(STOP_MODE.ALLOWFADEOUT);
				kvp.Value.release();
			}

			if(action == STOP_AUDIO_ACTION.STOP_ALL) {
				kvp.Value.stop(STOP_MODE.ALLOWFADEOUT);
				kvp.Value.release();
			}
		}

		if(action == STOP_AUDIO_ACTION.STOP_ALL)
			audioInstances.Clear();
		else if(action == STOP_AUDIO_ACTION.REMOVE_FROM_LIST)
			audioInstances.Remove(eventName);
	}

	private void OnSetAudioParameter(string eventPath, string name, float value) {
		foreach(KeyValuePair<string, EventInstance> kvp in audioInstances) {
			if(kvp.Key == eventPath)
				eventInstance = kvp.Value;
		}

		if(name == "Volume")
			eventInstance.setVolume(value);
		else if(name == "setTimelinePosition") {
			// The cast truncates, so 1500.7 sets the timeline position to 1500.
			eventInstance.setTimelinePosition((int)value);
		}
		else
			eventInstance.setParameterValue(name, value);
	}
}
