/*
 * Swings a hinged door by adding an angular velocity to its first child, the hinge, on each
 * physics step. Interact sets that velocity from a force and Release ends the hold. FixedUpdate
 * rotates the hinge and stops it at the edges of its range. When the door is released within
 * peekingAngle of shut, FixedUpdate eases it closed and plays a closing sound. Update keeps
 * IsClosed in step with the hinge angle, and locking comes from keys or ToggleLockState.
 */
using System.Collections.Generic;
using UnityEngine;

public class Door : InteractableObject
{
	[SerializeField]
	private float peekingAngle = 30;
	
	public bool IsLocked;
	public bool IsClosed = true;

	/// <summary>
	/// 1 when swinging into 0–90 degrees, -1 into 270–360, 0 when shut; it is chosen only while it
	/// is 0.
	/// </summary>
	private float direction;
	/// <summary>
	/// Euler degrees added to the hinge on each fixed step; only y is ever set.
	/// </summary>
	private Vector3 angularVelocity;
	private Transform hingeTransform;
	private Transform doorTransform;
	/// <summary>
	/// Set by Interact and cleared by Release; while it is set the door is not pulled shut.
	/// </summary>
	private bool isBeingInteractWith;
	
	private void Awake()
	{
		Type = INTERACTABLE_OBJECT_TYPE.DOOR;
	}

	private void OnEnable()
	{
		EventManager.AddListener<GameObject, float>(EVENT.BANG_DOOR, OnBangDoor);
	}

	private void OnDisable()
	{
		EventManager.RemoveListener<GameObject, float>(EVENT.BANG_DOOR, OnBangDoor);
	}

	protected override void Start()
	{
		base.Start();
		// Child 0 is taken as the hinge and starts shut.
		hingeTransform = this.transform.GetChild(0);
		hingeTransform.localRotation = Quaternion.identity;
		doorTransform = this.hingeTransform.Find("Door");
		doorTransform.gameObject.GetComponent<PhysicsObject>().HitEvent += DoorHit;
	}

	private void FixedUpdate()
	{
		if (!IsLocked)
		{
			Quaternion afterRotation = hingeTransform.localRotation * Quaternion.Euler(angularVelocity);
			
			if (direction == 0 && angularVelocity.y != 0)
			{
				// The side is taken from the predicted angle: y = 5 from shut gives 5 + 5 = 10, in
				// (0, 90), so 1; y = -5 gives 355 - 5 = 350, in (270, 360), so -1.
				if (afterRotation.eulerAngles.y + angularVelocity.y > 0 && afterRotation.eulerAngles.y + angularVelocity.y < 90)
				{
					direction = 1;
				}
				else if (afterRotation.eulerAngles.y + angularVelocity.y < 360 && afterRotation.eulerAngles.y + angularVelocity.y > 270)
				{
					direction = -1;
				}
			}
			
			// Unsigned angle to shut, the same on either side.
			float difference = Quaternion.Angle(Quaternion.identity, hingeTransform.localRotation);
			
			if (direction == 1)
			{
				if (afterRotation.eulerAngles.y > 90 || afterRotation.eulerAngles.y < 1)
					angularVelocity = Vector3.zero;
			}
			else if (direction == -1)
			{
				if (afterRotation.eulerAngles.y > 360 || afterRotation.eulerAngles.y < 270)
				{
					angularVelocity = Vector3.zero;
				}
			}

			// A released door near shut loses its velocity and turns toward shut instead of
			// swinging on.
			if (!isBeingInteractWith && difference <= peekingAngle &&
			    hingeTransform.localRotation != Quaternion.identity)
			{
				if(angularVelocity != Vector3.zero)
					angularVelocity = Vector3.zero;
				hingeTransform.localRotation =
					Quaternion.RotateTowards(hingeTransform.localRotation, Quaternion.identity, Time.fixedTime * 0.1f);
				if (difference <= 1)
				{
					hingeTransform.localRotation = Quaternion.identity;
					direction = 0;
					EventManager.TriggerEvent(EVENT.PLAY_3D_AUDIO, "event:/SFX/Environment/DOOR_CLOSING_3",
						this.transform.position, true);
				}
			}
			else
			{
				hingeTransform.Rotate(angularVelocity);
			}
			
			// This catches a door already exactly shut, which the easing branch skips, while
			// direction is still set.
			if (!isBeingInteractWith && difference <= 1 && direction != 0)
			{
				direction = 0;
				EventManager.TriggerEvent(EVENT.PLAY_3D_AUDIO, "event:/SFX/Environment/DOOR_CLOSING_3",
					this.transform.position, true);
			}
		}
	}

	private void Update()
	{
		// With peekingAngle 30, angles of 20 or 340 count as closed and 45 counts as open; the
		// room check fires once per closing.
		if ((!IsClosed && hingeTransform.localRotation.eulerAngles.y <= peekingAngle) || (!IsClosed && hingeTransform.localRotation.eulerAngles.y >= 360 - peekingAngle))
		{
			IsClosed = true;
			EventManager.TriggerEvent(EVENT.CHECK_FOR_MONSTER_DEATH_ROOM);
		}
		else if (IsClosed)
		{
			if (hingeTransform.localRotation.eulerAngles.y > peekingAngle)
			{
				if (hingeTransform.localRotation.eulerAngles.y < 360 - peekingAngle)
				{
					IsClosed = false;
				}
			}
		}
	}

	public void Interact(float force)
	{
		// The base interaction chain runs first, locked or not.
		OnInteract(gameObject);
		if (IsLocked && !isBeingInteractWith)
		{
			EventManager.TriggerEvent(EVENT.PLAY_3D_AUDIO, "event:/SFX/Environment/DOOR_LOCKED",
				this.transform.position, true);
			// Setting the flag keeps the locked sound from repeating until Release.
			isBeingInteractWith = true;
			
			return;
		}

		// This is updated on every call, so a held door follows the latest force.
		angularVelocity = Vector3.up * force;
		if (!isBeingInteractWith) 
		{
			// The opening sound plays only when the swing starts from exactly shut.
			if (hingeTransform.localRotation.eulerAngles.y == 0)
			{
				EventManager.TriggerEvent(EVENT.PLAY_3D_AUDIO, "event:/SFX/Environment/DOOR_OPENING", this.transform.position, true);
			}
			isBeingInteractWith = true;
		}
	}

	public void UnlockDoorWithKey(List<int> keyIDs)
	{
		if (IsLocked == false)
			return;

		for (int i = 0; i < keyIDs.Count; i++)
		{
			// A key matching this door's ObjectID unlocks it and is removed from the inventory by
			// event.
			if (ObjectID == keyIDs[i])
			{
				IsLocked = false;
				EventManager.TriggerEvent(EVENT.REMOVE_FROM_INVENTORY, keyIDs[i]);
			}
		}
	}

	private void DoorHit(string tag)
	{
		if (tag == "Player" || tag == "Environment")
		{
			angularVelocity = Vector3.zero;
		}
	}

	public void Release()
	{
		isBeingInteractWith = false;
	}

	private void OnBangDoor(GameObject door, float force = 0)
	{
		// Only the door named by the event swings, as if pushed with that force.
		if (door == gameObject)
			angularVelocity = Vector3.up * force;
	}

	public void ToggleLockState()
	{
		if (IsLocked)
			IsLocked = false;
		else
		{
			// Locking stops the swing and snaps the door shut.
			angularVelocity = Vector3.zero;
			hingeTransform.localRotation = Quaternion.identity;
			IsLocked = true;
		}
	}
}
