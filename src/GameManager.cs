/*
 * Runs the game's state machine and turns player input into gameplay events. Each frame, Update
 * ticks frame counters and passes control to an input handler chosen by GameState. SetGameState
 * changes the state, sets Time.timeScale and swaps UI screens through EventManager, and on the
 * main menu and a new game it also tears down or loads rooms through RoomManager. Other objects
 * reach this class through listeners registered in OnEnable for state changes, look targets, door
 * lists, monster actions and toggled objects. Interacting with a looked-at object runs
 * InteractWithObject, which reads note text from a SQLite database under StreamingAssets.
 */
using System.Collections.Generic;
using System.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Mono.Data.Sqlite;


[System.Serializable]
public class GameManager : Singleton<GameManager> {

	/// <summary>
	/// Public, so AudioManager can read it each frame to detect the pause menu.
	/// </summary>
	public GAME_STATE GameState;

	public List<string> ScenesToLoadAtNewGame = new List<string>();
	public List<string> ScenesToUnloadAtNewGame;
	public Transform PlayerPosition;
	public Monsters monsters;

	public AssetBundle monstersAssetBundle;

	public bool StartIsFinished;

	public List<GameObject> Doors;
	public List<Vector3> Waypoints;

	private Vector3 playerLookVector;

	private GameObject currentPlayerLookTarget;
	private GameObject previousPlayerLookTarget;

	/// <summary>
	/// True while the interact key is held on an interactable object. While it is set, movement
	/// sends a zero vector and camera rotation is skipped.
	/// </summary>
	private bool isInteracting;
	/// <summary>
	/// Counted in frames: Update lowers it by one each frame, even while time is stopped.
	/// </summary>
	private int interactCooldown;
	/// <summary>
	/// Set to 1000 on game over and lowered by one per frame, so the death screen lasts 1000 frames
	/// before the main menu opens.
	/// </summary>
	private int restartTimer;

	private RoomManager roomManager;
	private Inventory inventory;

	private NoteData m_noteData;

	private Transform playerRespawnPoint;

	/// <summary>
	/// RoomManager and Inventory are created here because OnEnable subscribes them, and Awake runs
	/// before OnEnable.
	/// </summary>
	private void Awake() {
		roomManager = new RoomManager();
		inventory = new Inventory();
	}

	private void OnEnable() {
		EventManager.AddListener(EVENT.CREATE_PLAYER, OnCreatePlayer);
		EventManager.AddListener<GAME_STATE>(EVENT.CHANGE_GAME_STATE, OnSetGameState);

		EventManager.AddListener<GameObject>(EVENT.PLAYER_LOOK_TARGET, OnPlayerLookTarget);
		EventManager.AddListener<Vector3>(EVENT.PLAYER_LOOK_VECTOR, OnPlayerLookVector);

		// The method group makes a new delegate here, but delegate equality compares target and
		// method, so the matching call in OnDisable still removes it.
		EventManager.AddListener<List<string>, List<string>>(EVENT.CHANGE_HOUSE_LAYOUT, roomManager.ChangeRooms);

		EventManager.AddListener(EVENT.UPDATE_DOOR_LIST, OnUpdateDoorList);

		EventManager.AddListener<MonsterActionParameters>(EVENT.MONSTER_ACTION, OnMonsterAction);

		EventManager.AddListener<GameObject>(EVENT.TOGGLE_EVENT_OBJECTS, OnToggleEventObjects);

		roomManager.OnEnable();
		inventory.OnEnable();
	}

	private void OnDisable() {
		EventManager.RemoveListener(EVENT.CREATE_PLAYER, OnCreatePlayer);
		EventManager.RemoveListener<GAME_STATE>(EVENT.CHANGE_GAME_STATE, OnSetGameState);

		EventManager.RemoveListener<GameObject>(EVENT.PLAYER_LOOK_TARGET, OnPlayerLookTarget);
		EventManager.RemoveListener<Vector3>(EVENT.PLAYER_LOOK_VECTOR, OnPlayerLookVector);

		EventManager.RemoveListener<List<string>, List<string>>(EVENT.CHANGE_HOUSE_LAYOUT, roomManager.ChangeRooms);

		EventManager.RemoveListener(EVENT.UPDATE_DOOR_LIST, OnUpdateDoorList);

		EventManager.RemoveListener<MonsterActionParameters>(EVENT.MONSTER_ACTION, OnMonsterAction);

		EventManager.RemoveListener<GameObject>(EVENT.TOGGLE_EVENT_OBJECTS, OnToggleEventObjects);

		roomManager.OnDisable();
		inventory.OnDisable();
	}

	void Start() {

	}

	void Update() {
		if(interactCooldown > 0)
			interactCooldown -= 1;

		switch(GameState) {
			case GAME_STATE.MAIN_MENU:
				HandleInputInMainMenu();
				break;
			case GAME_STATE.PAUSE_MENU:
				HandleInputInPauseMenu();
				break;
			case GAME_STATE.MAIN_GAME:
				HandleInputInGame();
				break;
			case GAME_STATE.NOTE_VIEW:
				HandleInputInNoteView();
				break;
			case GAME_STATE.GAME_OVER:
				if(restartTimer > 0)
					restartTimer -= 1;
				else
					SetGameState(GAME_STATE.MAIN_MENU);
				break;
		}
	}

	//	Setters
	private void OnSetGameState(GAME_STATE newGameState) {
		SetGameState(newGameState);
	}

	private void OnPlayerLookVector(Vector3 vector) {
		playerLookVector = vector;
	}

	private void OnUpdateDoorList() {
		// Adds doors found in loaded scenes while skipping ones already listed. Entries leave the
		// list only through Doors.Clear on return to the main menu.
		var doorsInScene = FindObjectsOfType<Door>();
		for(int i = 0; i < doorsInScene.Length; i++) {
			if(!Doors.Contains(doorsInScene[i].gameObject))
				Doors.Add(doorsInScene[i].gameObject);
		}
	}

	//	Creation
	private void OnCreatePlayer() {
		try {
			// FindGameObjectWithTag returns null when nothing carries the tag, so .transform
			// throws and the catch logs a warning, leaving PlayerPosition unchanged.
			PlayerPosition = GameObject.FindGameObjectWithTag("Player").transform;		
		} catch {
			Debug.LogWarning("Game Manager: Couldn't find the player");
		}
	}

	//	Interact

	private void OnPlayerLookTarget(GameObject target) {
		currentPlayerLookTarget = target;

		// Highlight events fire only when the target changes, not every frame. A null target, or
		// one without highlighting enabled, sends null to clear the highlight.
		if(currentPlayerLookTarget != previousPlayerLookTarget) {
			if(currentPlayerLookTarget && currentPlayerLookTarget.GetComponent<InteractableObject>() && currentPlayerLookTarget.GetComponent<InteractableObject>().HighlightOnMouseOver) {
				EventManager.TriggerEvent(EVENT.HIGHLIGHT_OBJECT, currentPlayerLookTarget);
			} else
				EventManager.TriggerEvent<GameObject>(EVENT.HIGHLIGHT_OBJECT, null);
		}

		previousPlayerLookTarget = target;
	}

	private void OnMonsterAction(MonsterActionParameters monsterActionParameters) {
		switch(monsterActionParameters.Action) {
			case MONSTER_ACTION.SPAWN:
				monsters.SpawnMonster(monsterActionParameters.Monster, monsterActionParameters.Location, monsterActionParameters.Rotation, monsterActionParameters.IsIdleState);
				break;
			case MONSTER_ACTION.DISABLE:
				monsters.DisableMonster(monsterActionParameters.Monster);
				break;
			case MONSTER_ACTION.MOVE:
				monsters.MoveMonster(monsterActionParameters.Monster, monsterActionParameters.Location, monsterActionParameters.Rotation, monsterActionParameters.IsIdleState);
				break;
		}
	}

	private void OnToggleEventObjects(GameObject eventObject) {
		// activeInHierarchy is false for an object under an inactive parent, so such an object is
		// set active even if its own flag is already on.
		if(!eventObject.activeInHierarchy) {
			eventObject.SetActive(true);
		} else {
			eventObject.SetActive(false);
		}
	}

	//	Database
	private NoteData GetNoteDataFromDatabase(int textID) {
		string connectionString = "URI=file:" + Application.streamingAssetsPath + "/Database/korpus.db";
		
		using(IDbConnection dbConnection = new SqliteConnection(connectionString)) {
			dbConnection.Open(); 

			using(IDbCommand dbCommand = dbConnection.CreateCommand()) {
				string sqlQuery = "SELECT * FROM Notes WHERE ID=@id";
				dbCommand.CommandText = sqlQuery;

				IDbDataParameter idParameter = dbCommand.CreateParameter();
				idParameter.ParameterName = "@id";
				idParameter.Value = textID;
				dbCommand.Parameters.Add(idParameter);

				using(IDataReader reader = dbCommand.ExecuteReader()) {
					NoteData noteData = new NoteData();

					// Columns are read by position 0 to 7 of SELECT *, so the Notes table's column
					// order must match these fields. If several rows share the ID, the last one
					// wins. If none match, a NoteData with default fields is returned.
					while(reader.Read()) {
						noteData.ID = reader.GetInt32(0);
						noteData.Act = reader.GetInt32(1);
						noteData.Name = reader.GetString(2);
						noteData.TextColor = reader.GetString(3);
						noteData.TextFont = reader.GetString(4);
						noteData.HighlightWord = reader.GetString(5);
						noteData.HighlightColor = reader.GetString(6);
						noteData.TextEng = reader.GetString(7);
					}

					reader.Close();
					dbConnection.Close();
					return noteData;
				}
			}
		}	
	}

	//	Input
	private void HandleInputInMainMenu() {
		if(Singleton<InputManager>.Instance.KeyPressed(KEY.ESC))
			EventManager.TriggerEvent(EVENT.OPEN_UI, "ConfirmExit");
	}

	private void HandleInputInPauseMenu() {
		if(Singleton<InputManager>.Instance.KeyPressed(KEY.ESC))
			SetGameState(GAME_STATE.MAIN_GAME);
	}

	private void HandleInputInNoteView() {
		// Reset every frame while a note is shown, so interaction stays blocked for 30 frames
		// after the note closes.
		interactCooldown = 30;
		if(Singleton<InputManager>.Instance.KeyPressed(KEY.ESC))
			SetGameState(GAME_STATE.MAIN_GAME);
	}

	private void HandleInputInGame() {
		// Move player
		if(Singleton<InputManager>.Instance.KeyPressed(KEY.MOVE) || Singleton<InputManager>.Instance.KeyDown(KEY.MOVE) || Singleton<InputManager>.Instance.KeyReleased(KEY.MOVE) || Singleton<InputManager>.Instance.KeyPressed(KEY.CROUCH) || Singleton<InputManager>.Instance.KeyDown(KEY.CROUCH) || Singleton<InputManager>.Instance.KeyReleased(KEY.CROUCH)) {
			if(!isInteracting)
				EventManager.TriggerEvent(EVENT.MOVE_PLAYER, Singleton<InputManager>.Instance.MoveAxis, Singleton<InputManager>.Instance.KeyDown(KEY.SPRINT), Singleton<InputManager>.Instance.KeyDown(KEY.CROUCH));
			else
				EventManager.TriggerEvent(EVENT.MOVE_PLAYER, Vector2.zero, false, false);
		}

		// Interact
		if(Singleton<InputManager>.Instance.KeyPressed(KEY.INTERACT) || Singleton<InputManager>.Instance.KeyDown(KEY.INTERACT)) {
			if(currentPlayerLookTarget != null) {
				InteractableObject interactableObject = currentPlayerLookTarget.GetComponent<InteractableObject>();

				// A door's collider child, two levels under it, is mapped up to its Door
				// component. Doors are marked as interacting but skipped here.
				if(currentPlayerLookTarget.transform.parent != null && currentPlayerLookTarget.transform.parent.parent != null && currentPlayerLookTarget.transform.parent.parent.GetComponent<Door>()) {
					interactableObject = currentPlayerLookTarget.transform.parent.parent.GetComponent<Door>();
				}

				if(interactableObject != null) {
					// Set before the cooldown check, so on following frames movement and camera
					// stay blocked even during the cooldown.
					if(!isInteracting)
						isInteracting = true;

					// This return skips the rest of the frame's input, so while interact is held
					// during the cooldown, the flashlight and the pause key are ignored as well.
					if(interactCooldown > 0)
						return;

					if(interactableObject.Type != INTERACTABLE_OBJECT_TYPE.DOOR) {
						InteractWithObject(interactableObject);
					}
				} else
					isInteracting = false;
			} else
				isInteracting = false;
		} else {
			isInteracting = false;
		}

		// Rotate player camera
		if(Singleton<InputManager>.Instance.KeyDown(KEY.LOOK) || Singleton<InputManager>.Instance.KeyPressed(KEY.LOOK)) {
			if(!isInteracting)
				EventManager.TriggerEvent(EVENT.ROTATE_PLAYER_CAMERA, Singleton<InputManager>.Instance.LookAxis);
		}

		// Flashlight
		if(Singleton<InputManager>.Instance.KeyPressed(KEY.FLASHLIGHT))
			EventManager.TriggerEvent(EVENT.TOGGLE_PLAYER_FLASHLIGHT);

		// Pause menu
		if(Singleton<InputManager>.Instance.KeyPressed(KEY.ESC))
			SetGameState(GAME_STATE.PAUSE_MENU);
	}

	private void InteractWithObject(InteractableObject interactableObject) {
		if(interactableObject.IsCheckpoint) {
			playerRespawnPoint = interactableObject.PlayerRespawnPoint;
		}

		interactableObject.OnInteract(interactableObject.gameObject);

		// A note loads its text by ObjectID and sends that text and the object to the UI. It then
		// switches to NOTE_VIEW, which stops time and plays the pickup sound.
		if(interactableObject.Type == INTERACTABLE_OBJECT_TYPE.NOTE) {
			NoteData noteData = GetNoteDataFromDatabase(interactableObject.ObjectID);
			EventManager.TriggerEvent(EVENT.LOAD_NOTE_DATA, noteData);
			EventManager.TriggerEvent(EVENT.SET_UI_NOTE_RENDER_OBJECT, interactableObject.gameObject);

			SetGameState(GAME_STATE.NOTE_VIEW);
		} else if(interactableObject.Type == INTERACTABLE_OBJECT_TYPE.KEY) {
			EventManager.TriggerEvent(EVENT.ADD_TO_INVENTORY, interactableObject.ObjectID);
			EventManager.TriggerEvent(EVENT.PLAY_AUDIO, "event:/SFX/Player/Interaction/KEY_PICKUP", true);
			interactableObject.gameObject.SetActive(false);
		}
	}

	private void SetGameState(GAME_STATE newGameState) {
		GameState = newGameState;

		switch(GameState) {
			case GAME_STATE.MAIN_MENU:	
				// Returning to the menu destroys every root object of the active scene except
				// MenuCamera and the managers object, and stops and forgets all stored sounds. It
				// then calls ChangeRooms with the unload list first, and the new-game list plus
				// MainRoomBig and Outro second, which is the reverse of the NEW_GAME call.
				Time.timeScale = 0;

				Scene mainMenuScene = SceneManager.GetActiveScene();
				GameObject[] rootObjectsMainMenu = mainMenuScene.GetRootGameObjects();

				foreach(var rootObject in rootObjectsMainMenu) {
					if(rootObject.name == "MenuCamera") {
						rootObject.SetActive(true);
					} else if(rootObject.name != "MenuCamera" && rootObject.name != "--- Managers ---") {
						Destroy(rootObject);
					}
				}
				Doors.Clear();
				Waypoints.Clear();
				EventManager.TriggerEvent(EVENT.STOP_AUDIO, "", STOP_AUDIO_ACTION.STOP_ALL);

				Singleton<AudioManager>.Instance.audioInstances.Clear();
				List<string> scenes = new List<string>();
				scenes.AddRange(ScenesToLoadAtNewGame);
				scenes.Add("MainRoomBig");
				scenes.Add("Outro");
				roomManager.ChangeRooms(ScenesToUnloadAtNewGame, scenes);
				scenes.Clear();

				EventManager.TriggerEvent(EVENT.CLOSE_UI);
				EventManager.TriggerEvent(EVENT.OPEN_UI, "MainMenu");	
				break;
			case GAME_STATE.PAUSE_MENU:	
				// With this state and timeScale at 0, AudioManager lowers stored sounds to half
				// volume.
				Time.timeScale = 0;

				EventManager.TriggerEvent(EVENT.CLOSE_UI);
				EventManager.TriggerEvent(EVENT.OPEN_UI, "PauseMenu");
				break;
			case GAME_STATE.MAIN_GAME:			
				Time.timeScale = 1;

				EventManager.TriggerEvent(EVENT.CLOSE_UI);
				EventManager.TriggerEvent(EVENT.OPEN_UI, "HUD");
				break;
			case GAME_STATE.GAME_OVER:
				Time.timeScale = 0;
				restartTimer = 1000;

				EventManager.TriggerEvent(EVENT.CLOSE_UI);
				EventManager.TriggerEvent(EVENT.OPEN_UI, "DeathScreen");
				break;
			case GAME_STATE.NOTE_VIEW:
				Time.timeScale = 0;

				EventManager.TriggerEvent(EVENT.CLOSE_UI);
				EventManager.TriggerEvent(EVENT.OPEN_UI, "NoteView");
				EventManager.TriggerEvent(EVENT.PLAY_AUDIO, "event:/SFX/Player/Interaction/NOTE_PICKUP", true);
				break;
			case GAME_STATE.CUTSCENE:			
				Time.timeScale = 1;
				break;
			case GAME_STATE.NEW_GAME:			
				Time.timeScale = 0;
				EventManager.TriggerEvent(EVENT.CHANGE_PLAYER_HEALTH, 100f);

				// room loading/unloading
				roomManager.ChangeRooms(ScenesToLoadAtNewGame, ScenesToUnloadAtNewGame);

				EventManager.TriggerEvent(EVENT.CLOSE_UI);
				// Assigned directly, so the CUTSCENE branch does not run, and Time.timeScale stays
				// 0 from this case until another SetGameState call.
				GameState = GAME_STATE.CUTSCENE;

				// The bundle is loaded once and kept in the field, because Unity refuses to load
				// an asset bundle that is already loaded.
				if(monstersAssetBundle == null)
					monstersAssetBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "\\AssetBundles\\monsters");

				// Not a one-shot, so AudioManager stores this sound under INTRO for later stop or
				// parameter messages.
				EventManager.TriggerEvent(EVENT.PLAY_AUDIO, "event:/Ambience/INTRO", false);
				break;
		}
	}
}
