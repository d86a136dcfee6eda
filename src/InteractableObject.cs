/*
 * Base component for scene objects that react when touched or used. OnInteract runs a chain of
 * effects, each gated by inspector flags: lights, object toggles, door locks, a layout change, a
 * monster action and audio. It then sets IsUsed, and most of those steps skip once that flag is
 * set. Objects with ListenCustomEvent also run the toggle step when their CustomEvent fires. Start
 * adds the position of every Waypoint-tagged object to GameManager's list.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public enum INTERACTABLE_OBJECT_TYPE
{
	DOOR,
	BOOKSHELF,
	DRAWER,
	CUPBOARD,
	KEY,
	TELEVISION,
	NOTE,
	FURNITURE
}

[RequireComponent(typeof(Collider))]
public class InteractableObject : MonoBehaviour
{
	public INTERACTABLE_OBJECT_TYPE Type;
	/// <summary>
	/// Door compares this against the player's key IDs.
	/// </summary>
	public int ObjectID;
	
	public bool HighlightOnMouseOver;
	public bool InteractOnTouch;

	public bool IsCheckpoint;
	public Transform PlayerRespawnPoint;

	public bool ToggleGameObjectActivity;
	public bool ListenCustomEvent;
	public EVENT CustomEvent;
	public List<GameObject> GameObjectsToBeToggled;

	public bool CanToggleDoorLock;
	public List<Door> DoorsToBeToggled;

	/// <summary>
	/// Lights, toggles, lock toggles, the monster action and audio all skip once this is true;
	/// ChangeLayout does not check it.
	/// </summary>
	public bool IsUsed;

	public bool MonsterInteractOnTouch;
	public bool DoMonsterAction;
	public MONSTER_ACTION MonsterAction;
	public MONSTERS Monsters;
	public GameObject MonsterLocation;
	public Vector3 MonsterRotation;
	public bool IsMonsterInIdleState;

	public bool CanChangeLayout;
	public List<string> RoomsToBeLoaded;
	public List<string> RoomsToBeUnloaded;
	public bool WillToggleLights;

	public List<GameObject> MonsterSpawnPoints;
	public List<GameObject> Notes;
	public List<GameObject> Keys;

	public bool CanPlayAudioEvent;
	public bool Play3DAudio;
	public GameObject AudioPositionInWorldSpace;
	[EventRef] public string EventPath;
	public bool IsOneShot;
	public bool StopOtherAmbienceTracks;
	public string StopEventPath;

	private void OnEnable()
	{
		if (ListenCustomEvent)
			EventManager.AddListener(CustomEvent, OnToggleGameObjects);
	}

	private void OnDisable()
	{
		if (ListenCustomEvent)
			EventManager.RemoveListener(CustomEvent, OnToggleGameObjects);
	}

	protected virtual void Start()
	{
		GameObject[] waypoints = GameObject.FindGameObjectsWithTag("Waypoint");
		for (int i = 0; i < waypoints.Length; i++)
		{
			GameManager.Instance.Waypoints.Add(waypoints[i].transform.position);
		}
	}

	protected void OnTriggerEnter(Collider other)
	{
		// A player touch acts as this object; with MonsterInteractOnTouch, only untagged colliders
		// trigger, and only before first use.
		if (!MonsterInteractOnTouch && other.tag == "Player")
		{
			OnInteract(gameObject);
		}
		else if(MonsterInteractOnTouch && other.CompareTag("Untagged") && !IsUsed)
		{
			Debug.Log("Toggle things");
			OnInteract(other.gameObject);
		}
	}

	public virtual void OnInteract(GameObject target)
	{
		// Only this object or one carrying an Outsider component can drive the chain.
		if(target != gameObject && target.GetComponent<Outsider>() == null)
			return;
		
		// Order matters: these helpers read IsUsed, which is set to true only at the end of this
		// method. A custom-event listener toggles its lights and door locks in OnToggleGameObjects.
		if (!ListenCustomEvent)
			ToggleLights();
		OnToggleGameObjects();
		if (!ListenCustomEvent)
			ToggleDoorLockState();
		ChangeLayout();

		if (DoMonsterAction)
			TriggerMonsterAction();

		if (CanPlayAudioEvent && EventPath != null && IsUsed == false)
		{
			if (StopOtherAmbienceTracks)
			{
				EventManager.TriggerEvent(EVENT.STOP_AUDIO, StopEventPath, STOP_AUDIO_ACTION.REMOVE_FROM_LIST);
			}

			if (Play3DAudio)
				EventManager.TriggerEvent(EVENT.PLAY_3D_AUDIO, EventPath, AudioPositionInWorldSpace.transform.position, IsOneShot);
			else
				EventManager.TriggerEvent(EVENT.PLAY_AUDIO, EventPath, IsOneShot);
		}

		IsUsed = true;
	}

	/// <summary>
	/// The custom-event path reaches here without setting IsUsed.
	/// </summary>
	private void OnToggleGameObjects()
	{
		if (IsUsed)
			return;

		if (ToggleGameObjectActivity)
		{
			if(!ListenCustomEvent)
				EventManager.TriggerEvent(EVENT.PLAY_AUDIO, "event:/SFX/Environment/HOUSE_CHANGE", true);
			
			for (int i = 0; i < GameObjectsToBeToggled.Count; i++)
			{
				if (GameObjectsToBeToggled[i].activeInHierarchy)
				{
					GameObjectsToBeToggled[i].SetActive(false);
					// The first child is set to the same state as its parent.
					if (GameObjectsToBeToggled[i].transform.childCount != 0)
						GameObjectsToBeToggled[i].transform.GetChild(0).gameObject.SetActive(false);
				}
				else
				{
					GameObjectsToBeToggled[i].SetActive(true);
					if (GameObjectsToBeToggled[i].transform.childCount != 0)
						GameObjectsToBeToggled[i].transform.GetChild(0).gameObject.SetActive(true);
				}
			}
		}

		if (ListenCustomEvent)
		{
			EventManager.TriggerEvent(EVENT.PLAY_AUDIO, "event:/SFX/Environment/HOUSE_CHANGE_2", true);
			// An event listener toggles its locks and lights here, because OnInteract skips them
			// for it.
			if (this.CanToggleDoorLock)
			{
				this.ToggleDoorLockState();
			}

			if (WillToggleLights)
			{
				this.ToggleLights();
			}
		}
	}

	private void ToggleDoorLockState()
	{
		if (IsUsed)
			return;
		
		if (CanToggleDoorLock)
		{
			for (int i = 0; i < DoorsToBeToggled.Count; i++)
			{
				DoorsToBeToggled[i].ToggleLockState();
			}
		}
	}

	private void ChangeLayout()
	{
		if (CanChangeLayout)
			EventManager.TriggerEvent(EVENT.CHANGE_HOUSE_LAYOUT, RoomsToBeLoaded, RoomsToBeUnloaded);
	}

	private void TriggerMonsterAction()
	{
		if(IsUsed)
			return;
		
		// DISABLE needs only the monster; other actions also send MonsterLocation's position, so
		// it must be set.
		if (MonsterAction == MONSTER_ACTION.DISABLE)
		{
			EventManager.TriggerEvent(EVENT.MONSTER_ACTION, new MonsterActionParameters(MonsterAction, Monsters));
			return;
		}
		
		EventManager.TriggerEvent(EVENT.MONSTER_ACTION, new MonsterActionParameters(MonsterAction, Monsters, MonsterLocation.transform.position, MonsterRotation, IsMonsterInIdleState));
	}

	private void ToggleLights()
	{
		if(!WillToggleLights || IsUsed)
			return;
		
		EventManager.TriggerEvent(EVENT.TOGGLE_LIGHTS);
	}
}
