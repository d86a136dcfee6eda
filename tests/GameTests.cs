/*
 * Tests for the game's managers, doors, triggers, audio, saving and UI helpers. Each test drives
 * the game through the static EventManager, through Unity messages sent by name with SendMessage,
 * and through frames advanced by Host.Step with optional keys held. It then asserts on what
 * listeners recorded and on engine state. Helper methods at the end build scene objects in the
 * layouts the game code looks for: a managers root, doors with a hinge and a leaf, and look
 * targets nested under a model. Other helpers collect event payloads into lists and read FMOD
 * instance values through their out-parameter getters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds what the main scene would hold in the stand-in's scene, then drives the game
/// through events, messages and frames. The engine's state is shared, so the tests run one at a time.
/// </summary>
public class GameTests : IDisposable {
	/// <summary>
	/// Plain value type written and read back by the save test; its default (Act 0, Room null) is
	/// what a load of a missing file is expected to return.
	/// </summary>
	public struct SaveData {
		public int Act;
		public string Room;
	}

	/// <summary>
	/// xUnit builds a new instance for each test and disposes it afterwards, so Host.Reset runs
	/// both before and after every test.
	/// </summary>
	public GameTests() {
		Host.Reset();
	}

	public void Dispose() {
		Host.Reset();
	}

	/// <summary>
	/// The four listeners take zero to three arguments, so this test covers each TriggerEvent
	/// arity.
	/// </summary>
	[Fact]
	public void EventBusCallsListenersOfEachArityUntilRemoved() {
		var calls = new List<string>();
		Action none = () => calls.Add("none");
		Action<int> one = a => calls.Add("one " + a);
		Action<int, string> two = (a, b) => calls.Add("two " + a + b);
		Action<int, string, bool> three = (a, b, c) => calls.Add("three " + a + b + c);
		EventManager.AddListener(EVENT.CLOSE_UI, none);
		EventManager.AddListener(EVENT.ADD_TO_INVENTORY, one);
		EventManager.AddListener(EVENT.PLAY_AUDIO, two);
		EventManager.AddListener(EVENT.PLAY_3D_AUDIO, three);

		// The loop runs twice but removes every listener at the end of the first pass, so the
		// second round of triggers must reach no one.
		for(int i = 0; i < 2; i++) {
			EventManager.TriggerEvent(EVENT.CLOSE_UI);
			EventManager.TriggerEvent(EVENT.ADD_TO_INVENTORY, 1);
			EventManager.TriggerEvent(EVENT.PLAY_AUDIO, 2, "x");
			EventManager.TriggerEvent(EVENT.PLAY_3D_AUDIO, 3, "y", true);
			EventManager.RemoveListener(EVENT.CLOSE_UI, none);
			EventManager.RemoveListener(EVENT.ADD_TO_INVENTORY, one);
			EventManager.RemoveListener(EVENT.PLAY_AUDIO, two);
			EventManager.RemoveListener(EVENT.PLAY_3D_AUDIO, three);
		}

		// Each entry appears once, and the ordering shows listeners are called synchronously
		// inside TriggerEvent; "True" comes from bool's string form.
		Assert.Equal(new[] { "none", "one 1", "two 2x", "three 3yTrue" }, calls);
	}

	/// <summary>
	/// Audio is driven only through events; the manager's audioInstances dictionary is read
	/// directly to see which instances it holds.
	/// </summary>
	[Fact]
	public void AudioHoldsLoopsStopsTunesAndDimsInThePauseMenu() {
		Managers();
		Dictionary<string, EventInstance> held = AudioManager.Instance.audioInstances;
		EventManager.TriggerEvent(EVENT.PLAY_AUDIO, "event:/Ambience/INTRO", false);
		EventManager.TriggerEvent(EVENT.PLAY_AUDIO, "event:/SFX/Player/Interaction/KEY_PICKUP", true);
		EventManager.TriggerEvent(EVENT.PLAY_3D_AUDIO, "event:/Ambience/OUTRO", Vector3.up, false);
		// The one-shot pickup sound is not held, and the others are keyed by the last segment of
		// their path, so "event:/Ambience/INTRO" is stored as "INTRO".
		Assert.Equal(new[] { "INTRO", "OUTRO" }, held.Keys);
		EventInstance intro = held["INTRO"], outro = held["OUTRO"];

		EventManager.TriggerEvent(EVENT.SET_AUDIO_PARAMETER, "INTRO", "Volume", 0.25f);
		// The timeline position is passed as a float, and 1500.9 is expected to read back as 1500,
		// so the fraction is dropped rather than rounded.
		EventManager.TriggerEvent(EVENT.SET_AUDIO_PARAMETER, "INTRO", "setTimelinePosition", 1500.9f);
		EventManager.TriggerEvent(EVENT.SET_AUDIO_PARAMETER, "INTRO", "Fear", 3f);
		Assert.Equal(0.25f, Volume(intro));
		Assert.Equal(1500, TimelinePosition(intro));
		float fear;
		intro.getParameterByName("Fear", out fear);
		Assert.Equal(3f, fear);

		// Escape only opens the pause menu once the game is in MAIN_GAME, and the held OUTRO
		// instance dims to 0.5 while paused.
		EventManager.TriggerEvent(EVENT.CHANGE_GAME_STATE, GAME_STATE.MAIN_GAME);
		Host.Step(KeyCode.Escape);
		Assert.Equal(0.5f, Volume(outro));
		// The empty frame lets Escape be released, so the next press counts as a new one and
		// unpausing restores full volume.
		Host.Step();
		Host.Step(KeyCode.Escape);
		Assert.Equal(1f, Volume(outro));

		// REMOVE_FROM_LIST stops one instance and drops its key, and the other instance keeps
		// playing; STOP_ALL then stops and drops every instance.
		EventManager.TriggerEvent(EVENT.STOP_AUDIO, "INTRO", STOP_AUDIO_ACTION.REMOVE_FROM_LIST);
		Assert.Equal(new[] { "OUTRO" }, held.Keys);
		Assert.Equal(PLAYBACK_STATE.STOPPED, PlaybackState(intro));
		Assert.Equal(PLAYBACK_STATE.PLAYING, PlaybackState(outro));
		EventManager.TriggerEvent(EVENT.STOP_AUDIO, "", STOP_AUDIO_ACTION.STOP_ALL);
		Assert.Empty(held);
		Assert.Equal(PLAYBACK_STATE.STOPPED, PlaybackState(outro));

		// Starting the same looping path twice in a row must still leave the instance held under
		// "OUTRO" playing.
		EventManager.TriggerEvent(EVENT.PLAY_AUDIO, "event:/Ambience/OUTRO", false);
		EventManager.TriggerEvent(EVENT.PLAY_AUDIO, "event:/Ambience/OUTRO", false);
		Assert.Equal(PLAYBACK_STATE.PLAYING, PlaybackState(held["OUTRO"]));
	}

	[Fact]
	public async Task SaveDataIsWrittenLoadedAndListed() {
		// A fresh folder name from a GUID means the folder does not exist yet, so WriteToJson is
		// expected to create it.
		string folder = Path.Combine(Path.GetTempPath(), "saves-" + Guid.NewGuid());
		await DataHandler.WriteToJson(new SaveData { Act = 2, Room = "Kitchen" }, folder, "slot1.txt");

		SaveData loaded = await DataHandler.LoadObjectFromJson<SaveData>(Path.Combine(folder, "slot1.txt"));
		Assert.Equal(2, loaded.Act);
		Assert.Equal("Kitchen", loaded.Room);
		// File names are listed without their extension: "slot1.txt" is returned as "slot1".
		Assert.Equal(new[] { "slot1" }, DataHandler.GetFileNamesFromLocation(folder, "*.txt"));
		// Loading a file that does not exist is expected to give default(SaveData) rather than
		// throw.
		Assert.Equal(default(SaveData), await DataHandler.LoadObjectFromJson<SaveData>(Path.Combine(folder, "missing.txt")));
		Directory.Delete(folder, true);
	}

	/// <summary>
	/// One door is driven through a full cycle: opening, a locked attempt, a key unlock, closing on
	/// its own, and a stop when the player is hit.
	/// </summary>
	[Fact]
	public void DoorSwingsStopsClosesLocksUnlocksAndStopsWhenHit() {
		Managers();
		var sounds = new List<string>();
		EventManager.AddListener<string, Vector3, bool>(EVENT.PLAY_3D_AUDIO, (path, position, isOneShot) => sounds.Add(path));
		List<int> removedKeys = Heard<int>(EVENT.REMOVE_FROM_INVENTORY);
		Door door = MakeDoor("Door");
		door.ObjectID = 3;
		Host.Step();

		// Interact takes a push value; after 7 and 20 frames the hinge must sit between 80 and 90
		// degrees, and Release ends the push.
		door.Interact(7f);
		Steps(20);
		float openAngle = Angle(door);
		Assert.InRange(openAngle, 80f, 90f);
		Assert.False(door.IsClosed);
		Assert.Equal(new[] { "event:/SFX/Environment/DOOR_OPENING" }, sounds);
		door.Release();

		// While the door is locked, a push must leave it at 0 degrees and play the locked sound
		// instead.
		door.ToggleLockState();
		door.Interact(7f);
		Steps(5);
		Assert.Equal(0f, Angle(door));
		Assert.Equal("event:/SFX/Environment/DOOR_LOCKED", sounds.Last());
		door.Release();

		// Of keys 5 and 3, only the door's own ID 3 is sent with REMOVE_FROM_INVENTORY.
		door.UnlockDoorWithKey(new List<int> { 5, 3 });
		Assert.False(door.IsLocked);
		Assert.Equal(new[] { 3 }, removedKeys);

		// After a short push of two frames and a release, the door is expected to swing back to 0
		// within 300 frames and play DOOR_CLOSING_3.
		door.Interact(10f);
		Steps(2);
		door.Release();
		Steps(300);
		Assert.Equal(0f, Angle(door));
		Assert.Equal("event:/SFX/Environment/DOOR_CLOSING_3", sounds.Last());

		door.Interact(5f);
		Host.Step();
		GameObject player = new GameObject("Player") { tag = "Player" };
		// The collision is sent to the leaf found the way MakeDoor built it; after the hit, the
		// angle must hold near 5 degrees, so the swing stops.
		door.transform.GetChild(0).Find("Door").gameObject.SendMessage("OnCollisionEnter", new Collision(player.AddComponent<Collider>()));
		Steps(3);
		Assert.InRange(Angle(door), 4.9f, 5.1f);
	}

	[Fact]
	public void BangDoorSwingsOnlyTheDoorItNames() {
		Managers();
		Door banged = MakeDoor("Banged"), other = MakeDoor("Other");
		Host.Step();

		// BANG_DOOR carries the target door's GameObject and a force; only that door opens, and
		// the other stays closed at 0 degrees.
		EventManager.TriggerEvent(EVENT.BANG_DOOR, banged.gameObject, 40f);
		Steps(3);

		Assert.False(banged.IsClosed);
		Assert.True(other.IsClosed);
		Assert.Equal(0f, Angle(other));
	}

	/// <summary>
	/// Covers pause and unpause with timeScale, a new game entering CUTSCENE with the intro music,
	/// and the delayed return to the menu after game over.
	/// </summary>
	[Fact]
	public void GameStatesPauseStartANewGameAndReturnToTheMenuAfterGameOver() {
		GameManager gameManager = Managers().GetComponent<GameManager>();
		List<string> panels = Heard<string>(EVENT.OPEN_UI);
		EventManager.TriggerEvent(EVENT.CHANGE_GAME_STATE, GAME_STATE.MAIN_GAME);
		// Escape held on two frames in a row counts as a single press: the state flips back only
		// after a frame without the key.
		Host.Step(KeyCode.Escape);
		Assert.Equal(GAME_STATE.PAUSE_MENU, gameManager.GameState);
		Assert.Equal(0f, Time.timeScale);
		Host.Step(KeyCode.Escape);
		Host.Step();
		Host.Step(KeyCode.Escape);
		Assert.Equal(GAME_STATE.MAIN_GAME, gameManager.GameState);
		Assert.Equal(1f, Time.timeScale);

		EventManager.TriggerEvent(EVENT.CHANGE_GAME_STATE, GAME_STATE.NEW_GAME);
		Assert.Equal(GAME_STATE.CUTSCENE, gameManager.GameState);
		Assert.True(AudioManager.Instance.audioInstances.ContainsKey("INTRO"));

		// The menu camera is inactive when game over starts, and the menu state is expected to
		// turn it back on.
		GameObject room = new GameObject("Room"), menuCamera = new GameObject("MenuCamera");
		menuCamera.SetActive(false);
		gameManager.Doors.Add(room);
		gameManager.Waypoints.Add(Vector3.up);
		EventManager.TriggerEvent(EVENT.CHANGE_GAME_STATE, GAME_STATE.GAME_OVER);
		// The return to the menu lands exactly on frame 1001: after 1000 frames the state is still
		// GAME_OVER, and one more frame makes it MAIN_MENU.
		Steps(1000);
		Assert.Equal(GAME_STATE.GAME_OVER, gameManager.GameState);
		Host.Step();
		Assert.Equal(GAME_STATE.MAIN_MENU, gameManager.GameState);
		// Unity's overloaded equality makes a destroyed object compare equal to null, so this
		// checks that rooms listed in Doors are destroyed; the implicit bool check confirms the
		// GameManager survives.
		Assert.True(room == null);
		Assert.True(menuCamera.activeSelf);
		Assert.True(gameManager);
		Assert.Empty(gameManager.Doors);
		Assert.Empty(gameManager.Waypoints);
		Assert.Empty(AudioManager.Instance.audioInstances);
		Assert.Equal("MainMenu", panels.Last());
	}

	/// <summary>
	/// The note target sits two levels down with its collider, and the database entry for ID 1
	/// fixes the expected name, font and highlight word.
	/// </summary>
	[Fact]
	public void ANoteIsReadFromTheDatabaseAndTheCooldownKeepsItFromReopening() {
		GameManager gameManager = Managers().GetComponent<GameManager>();
		List<NoteData> notes = Heard<NoteData>(EVENT.LOAD_NOTE_DATA);
		InteractableObject note = Nested("Note").AddComponent<InteractableObject>();
		note.Type = INTERACTABLE_OBJECT_TYPE.NOTE;
		note.ObjectID = 1;
		EventManager.TriggerEvent(EVENT.CHANGE_GAME_STATE, GAME_STATE.MAIN_GAME);
		EventManager.TriggerEvent(EVENT.PLAYER_LOOK_TARGET, note.gameObject);

		Host.Step(KeyCode.E);
		Assert.Equal(GAME_STATE.NOTE_VIEW, gameManager.GameState);
		Assert.Equal(new object[] { 1, 1, "Kitchen note", "Handwritten", "cellar" }, new object[] { notes[0].ID, notes[0].Act, notes[0].Name, notes[0].TextFont, notes[0].HighlightWord });

		// Escape returns to the game, and pressing E on the very next frame must not reopen the
		// note, which leaves one loaded entry.
		Host.Step(KeyCode.Escape);
		Host.Step(KeyCode.E);
		Assert.Equal(GAME_STATE.MAIN_GAME, gameManager.GameState);
		Assert.Single(notes);

		// Holding E for 30 frames outlasts the cooldown; ID 99 has no database entry, so the
		// loaded NoteData has a null Name.
		note.ObjectID = 99;
		Steps(30, KeyCode.E);
		Assert.Equal(GAME_STATE.NOTE_VIEW, gameManager.GameState);
		Assert.Null(notes[1].Name);
	}

	[Fact]
	public void APickedUpKeyIsHeldUntilItUnlocksItsDoor() {
		Managers();
		var sounds = new List<string>();
		EventManager.AddListener<string, bool>(EVENT.PLAY_AUDIO, (path, isOneShot) => sounds.Add(path));
		InteractableObject key = new GameObject("Key").AddComponent<InteractableObject>();
		key.Type = INTERACTABLE_OBJECT_TYPE.KEY;
		key.ObjectID = 4;
		Door door = MakeDoor("Door");
		door.ObjectID = 4;
		door.IsLocked = true;
		EventManager.TriggerEvent(EVENT.CHANGE_GAME_STATE, GAME_STATE.MAIN_GAME);
		EventManager.TriggerEvent(EVENT.PLAYER_LOOK_TARGET, key.gameObject);

		Host.Step(KeyCode.E);
		// The inventory is a private field of GameManager, so reflection reads its keyIDs list
		// directly.
		List<int> keyIDs = ((Inventory)typeof(GameManager).GetField("inventory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameManager.Instance)).keyIDs;
		Assert.Equal(new[] { 4 }, keyIDs);
		Assert.Contains("event:/SFX/Player/Interaction/KEY_PICKUP", sounds);
		Assert.False(key.gameObject.activeSelf);

		// The list handed over is the inventory's own list, and unlocking door 4 is expected to
		// empty it.
		door.UnlockDoorWithKey(keyIDs);
		Assert.False(door.IsLocked);
		Assert.Empty(keyIDs);
	}

	/// <summary>
	/// One trigger with every effect enabled is entered twice by the player. A second trigger
	/// reacts only to the Outsider, and a third acts on its custom event.
	/// </summary>
	[Fact]
	public void TriggersActOnceForThePlayerOnlyForTheOutsiderAndOnTheirCustomEvent() {
		Managers();
		int lightToggles = 0;
		EventManager.AddListener(EVENT.TOGGLE_LIGHTS, () => { lightToggles++; });
		List<MonsterActionParameters> monsterActions = Heard<MonsterActionParameters>(EVENT.MONSTER_ACTION);
		var layouts = new List<string>();
		EventManager.AddListener<List<string>, List<string>>(EVENT.CHANGE_HOUSE_LAYOUT, (load, unload) => layouts.AddRange(load));
		Door door = MakeDoor("Door");
		GameObject hidden = new GameObject("Hidden");
		hidden.SetActive(false);
		InteractableObject trigger = new GameObject("Trigger").AddComponent<InteractableObject>();
		// Every effect flag is set on one trigger, so a single entry shows all of them firing
		// together.
		trigger.ToggleGameObjectActivity = trigger.WillToggleLights = trigger.CanToggleDoorLock = trigger.CanChangeLayout = trigger.DoMonsterAction = trigger.CanPlayAudioEvent = true;
		trigger.GameObjectsToBeToggled.Add(hidden);
		trigger.DoorsToBeToggled.Add(door);
		trigger.RoomsToBeLoaded.Add("Cellar");
		trigger.MonsterAction = MONSTER_ACTION.DISABLE;
		trigger.EventPath = "event:/Ambience/CELLAR";
		Host.Step();
		GameObject player = new GameObject("Player") { tag = "Player" };

		// The same player enters twice, yet the toggles, lock, monster action and audio happen
		// once, with hidden flipped from inactive to active and the door locked.
		trigger.gameObject.SendMessage("OnTriggerEnter", player.AddComponent<Collider>());
		trigger.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Assert.True(hidden.activeSelf);
		Assert.Equal(1, lightToggles);
		Assert.True(door.IsLocked);
		// The layout listener records the load list on each call, and "Cellar" is expected twice,
		// unlike the single count of every other effect.
		Assert.Equal(new[] { "Cellar", "Cellar" }, layouts);
		Assert.Single(monsterActions);
		Assert.True(AudioManager.Instance.audioInstances.ContainsKey("CELLAR"));

		InteractableObject monsterTrigger = new GameObject("Monster trigger").AddComponent<InteractableObject>();
		monsterTrigger.MonsterInteractOnTouch = monsterTrigger.ToggleGameObjectActivity = true;
		monsterTrigger.GameObjectsToBeToggled.Add(hidden);
		// A collider with no Outsider component is ignored, while the Outsider's collider flips
		// hidden back to inactive.
		monsterTrigger.gameObject.SendMessage("OnTriggerEnter", new GameObject("Cat").AddComponent<Collider>());
		Assert.True(hidden.activeSelf);
		GameObject outsider = new GameObject("Outsider");
		outsider.AddComponent<Outsider>();
		monsterTrigger.gameObject.SendMessage("OnTriggerEnter", outsider.AddComponent<Collider>());
		Assert.False(hidden.activeSelf);

		// The trigger is configured while its object is inactive; activating it afterwards runs
		// Unity's OnEnable with CustomEvent already set.
		GameObject listening = new GameObject("Listening");
		listening.SetActive(false);
		InteractableObject eventTrigger = listening.AddComponent<InteractableObject>();
		eventTrigger.ListenCustomEvent = eventTrigger.ToggleGameObjectActivity = true;
		eventTrigger.CustomEvent = EVENT.TOGGLE_PLAYER_FLASHLIGHT;
		eventTrigger.GameObjectsToBeToggled.Add(hidden);
		listening.SetActive(true);
		EventManager.TriggerEvent(EVENT.TOGGLE_PLAYER_FLASHLIGHT);
		Assert.True(hidden.activeSelf);
		// The custom-event trigger also acts on player entry: lights toggle a second time, and the
		// locked door is unlocked.
		eventTrigger.WillToggleLights = eventTrigger.CanToggleDoorLock = true;
		eventTrigger.DoorsToBeToggled.Add(door);
		eventTrigger.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Assert.Equal(2, lightToggles);
		Assert.False(door.IsLocked);
	}

	[Fact]
	public void MonstersAreSpawnedMovedAndDisabled() {
		Managers();
		EventManager.TriggerEvent(EVENT.CHANGE_GAME_STATE, GAME_STATE.NEW_GAME);

		// A new game runs first. SPAWN with OUTSIDER is then expected to place one Outsider at the
		// given position and yaw.
		EventManager.TriggerEvent(EVENT.MONSTER_ACTION, new MonsterActionParameters(MONSTER_ACTION.SPAWN, MONSTERS.OUTSIDER, new Vector3(10, 0, 0), new Vector3(0, 90, 0), true));
		Transform outsider = UnityEngine.Object.FindObjectOfType<Outsider>().transform;
		// Unity's Vector3 equality is approximate, and the yaw is compared to three decimal
		// places, so small float error passes.
		Assert.True(outsider.position == new Vector3(10, 0, 0));
		Assert.Equal(90f, outsider.localRotation.eulerAngles.y, 3);

		EventManager.TriggerEvent(EVENT.MONSTER_ACTION, new MonsterActionParameters(MONSTER_ACTION.DISABLE, MONSTERS.OUTSIDER));
		Assert.False(outsider.gameObject.activeSelf);

		// MOVE is expected to reactivate the disabled monster as well as place it.
		EventManager.TriggerEvent(EVENT.MONSTER_ACTION, new MonsterActionParameters(MONSTER_ACTION.MOVE, MONSTERS.OUTSIDER, new Vector3(1, 0, 2), new Vector3(0, 180, 0), false));
		Assert.True(outsider.gameObject.activeSelf);
		Assert.True(outsider.position == new Vector3(1, 0, 2));
		Assert.Equal(180f, outsider.localRotation.eulerAngles.y, 3);
	}

	[Fact]
	public void HouseLayoutLoadsAndUnloadsRoomsAndListsTheirDoors() {
		GameManager gameManager = Managers().GetComponent<GameManager>();
		Door door = MakeDoor("Cellar door");

		// The event takes the rooms to load and the rooms to unload; after loading, Doors lists
		// the existing door object.
		EventManager.TriggerEvent(EVENT.CHANGE_HOUSE_LAYOUT, new List<string> { "Cellar" }, new List<string>());
		Assert.True(SceneManager.GetSceneByName("Cellar").isLoaded);
		Assert.Equal(new[] { door.gameObject }, gameManager.Doors);

		EventManager.TriggerEvent(EVENT.CHANGE_HOUSE_LAYOUT, new List<string>(), new List<string> { "Cellar" });
		Assert.False(SceneManager.GetSceneByName("Cellar").isLoaded);
	}

	/// <summary>
	/// IntroOutro receives its animation callbacks as named messages, as an Animator event would
	/// send them.
	/// </summary>
	[Fact]
	public void IntroAndOutroStartTheGameSkipTheIntroAndGoBackToTheMenu() {
		GameManager gameManager = Managers().GetComponent<GameManager>();
		gameManager.ScenesToLoadAtNewGame.Add("Intro");
		List<string> panels = Heard<string>(EVENT.OPEN_UI);
		GameObject menuCamera = new GameObject("MenuCamera"), introOutro = new GameObject("IntroOutro");
		introOutro.AddComponent<Animator>();
		introOutro.AddComponent<IntroOutro>();
		EventManager.TriggerEvent(EVENT.CHANGE_GAME_STATE, GAME_STATE.NEW_GAME);

		// Starting the new game hides the menu camera, opens the HUD, sets IN_INTRO with normal
		// time, and loads every scene listed in ScenesToLoadAtNewGame.
		introOutro.SendMessage("SetNewGameActive");
		Assert.False(menuCamera.activeSelf);
		Assert.Equal("HUD", panels.Last());
		Assert.Equal(GAME_STATE.IN_INTRO, gameManager.GameState);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(SceneManager.GetSceneByName("Intro").isLoaded);

		// SkipIntro alone leaves the intro at position 0, and the jump to 32000 ms happens only on
		// a frame with Space held.
		introOutro.SendMessage("SkipIntro");
		Host.Step();
		Assert.Equal(0, TimelinePosition(AudioManager.Instance.audioInstances["INTRO"]));
		Host.Step(KeyCode.Space);
		Assert.Equal(32000, TimelinePosition(AudioManager.Instance.audioInstances["INTRO"]));

		introOutro.SendMessage("StartOutroMusic");
		Assert.True(AudioManager.Instance.audioInstances.ContainsKey("OUTRO"));

		// Going back to the menu opens the MainMenu panel, sets IN_MENU, and has the Outro scene
		// loaded.
		introOutro.SendMessage("GoToMainMenu");
		Assert.Equal("MainMenu", panels.Last());
		Assert.Equal(GAME_STATE.IN_MENU, gameManager.GameState);
		Assert.True(SceneManager.GetSceneByName("Outro").isLoaded);
	}

	[Fact]
	public void ToggleLightsFlipsEachChildLightOnly() {
		GameObject lamps = new GameObject("Lamps");
		GameObject on = Child(lamps, "On"), off = Child(lamps, "Off"), plain = Child(lamps, "Plain");
		on.AddComponent<Light>();
		off.AddComponent<Light>();
		off.SetActive(false);
		lamps.AddComponent<LightSwitcher>();

		// Only children with a Light component flip: On turns off, Off turns on, and Plain stays
		// active.
		EventManager.TriggerEvent(EVENT.TOGGLE_LIGHTS);

		Assert.False(on.activeSelf);
		Assert.True(off.activeSelf);
		Assert.True(plain.activeSelf);
	}

	[Fact]
	public void PointerEventsSendInteractUiWithTheElementsRectTransform() {
		GameObject button = new GameObject("Button");
		RectTransform rectTransform = button.AddComponent<RectTransform>();
		InteractableUIElement element = button.AddComponent<InteractableUIElement>();
		var heard = new List<string>();
		// A rect other than the element's own adds " wrong" to the entry, so the sequence
		// comparison fails on it.
		EventManager.AddListener<INTERACTION, RectTransform>(EVENT.INTERACT_UI, (interaction, rect) => heard.Add(interaction + (rect == rectTransform ? "" : " wrong")));
		var pointer = new PointerEventData();

		element.OnPointerDown(pointer);
		element.OnPointerUp(pointer);
		element.OnPointerEnter(pointer);
		element.OnPointerExit(pointer);

		Assert.Equal(new[] { "MOUSE_DOWN", "MOUSE_UP", "MOUSE_ENTER", "MOUSE_EXIT" }, heard);
	}

	[Fact]
	public void TextStartsTransparentAndFadesIn() {
		GameObject label = new GameObject("Label");
		Text text = Child(label, "Text").AddComponent<Text>();
		text.color = new Color(1, 1, 1, 1);
		label.AddComponent<UITextTransparencyEffect>();
		// The alpha read right after the component is added must already be below 0, and it must
		// rise on each of the next two frames.
		float start = text.color.a;

		Host.Step();
		float next = text.color.a;
		Host.Step();

		Assert.True(start < 0f && next > start && text.color.a > next);
	}

	[Fact]
	public void ANewLookTargetIsHighlightedOnceAndClearedWhenTheLookLeaves() {
		Managers();
		List<GameObject> highlighted = Heard<GameObject>(EVENT.HIGHLIGHT_OBJECT);
		InteractableObject vase = new GameObject("Vase").AddComponent<InteractableObject>();
		vase.HighlightOnMouseOver = true;

		EventManager.TriggerEvent(EVENT.PLAYER_LOOK_TARGET, vase.gameObject);
		// Looking at the same target twice sends one highlight, and looking at nothing sends a
		// null highlight.
		EventManager.TriggerEvent(EVENT.PLAYER_LOOK_TARGET, vase.gameObject);
		EventManager.TriggerEvent<GameObject>(EVENT.PLAYER_LOOK_TARGET, null);

		Assert.Equal(new[] { vase.gameObject, null }, highlighted);
	}

	// The managers' root of the main scene, as the scene holds it.
	private static GameObject Managers() {
		GameObject managers = new GameObject("--- Managers ---");
		managers.AddComponent<EventManager>();
		managers.AddComponent<GameManager>();
		managers.AddComponent<AudioManager>();
		managers.AddComponent<InputManager>();
		return managers;
	}

	/// <summary>
	/// The list's Add method serves as the listener, so every payload of the event is collected in
	/// order for the rest of the test.
	/// </summary>
	private static List<T> Heard<T>(EVENT eventType) {
		var heard = new List<T>();
		EventManager.AddListener<T>(eventType, heard.Add);
		return heard;
	}

	private static GameObject Child(GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	// What the player looks at may sit two levels deep, under its model.
	private static GameObject Nested(string name) {
		// The innermost of the three objects gets the name and the collider, and its parent is the
		// model.
		GameObject target = Child(Child(new GameObject(name + " root"), name + " model"), name);
		target.AddComponent<Collider>();
		return target;
	}

	// A door swings on its first child, the hinge, which holds the leaf named "Door".
	private static Door MakeDoor(string name) {
		// The root and the leaf both get colliders; the leaf also gets the Rigidbody and
		// PhysicsObject that the collision step of the door test reaches.
		GameObject door = new GameObject(name);
		door.AddComponent<Collider>();
		GameObject leaf = Child(Child(door, "Hinge"), "Door");
		leaf.AddComponent<Rigidbody>();
		leaf.AddComponent<Collider>();
		leaf.AddComponent<PhysicsObject>();
		return door.AddComponent<Door>();
	}

	/// <summary>
	/// Unity reports euler angles from 0 to 360, so a door swung the other way would read near 360
	/// rather than negative.
	/// </summary>
	private static float Angle(Door door) {
		return door.transform.GetChild(0).localRotation.eulerAngles.y;
	}

	/// <summary>
	/// The same keys are held on every frame; for example, Steps(30, KeyCode.E) holds E for 30
	/// frames.
	/// </summary>
	private static void Steps(int count, params KeyCode[] keysHeld) {
		for(int i = 0; i < count; i++)
			Host.Step(keysHeld);
	}

	/// <summary>
	/// This and the next two helpers wrap FMOD's out-parameter getters so that assertions can
	/// compare the returned values directly.
	/// </summary>
	private static float Volume(EventInstance instance) {
		float volume;
		instance.getVolume(out volume);
		return volume;
	}

	private static int TimelinePosition(EventInstance instance) {
		int position;
		instance.getTimelinePosition(out position);
		return position;
	}

	private static PLAYBACK_STATE PlaybackState(EventInstance instance) {
		PLAYBACK_STATE state;
		instance.getPlaybackState(out state);
		return state;
	}
}
