using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads each KEY from the keys a PC game uses. LOOK has no key: it is held while the mouse moves.
/// </summary>
public class InputManager : Singleton<InputManager> {
	private Dictionary<KEY, KeyCode[]> keyBindings = new Dictionary<KEY, KeyCode[]>() {
		{ KEY.ESC, new KeyCode[] { KeyCode.Escape } },
		{ KEY.MOVE, new KeyCode[] { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D } },
		{ KEY.SPRINT, new KeyCode[] { KeyCode.LeftShift } },
		{ KEY.CROUCH, new KeyCode[] { KeyCode.LeftControl } },
		{ KEY.INTERACT, new KeyCode[] { KeyCode.E } },
		{ KEY.LOOK, new KeyCode[0] },
		{ KEY.FLASHLIGHT, new KeyCode[] { KeyCode.F } }
	};

	public Vector2 MoveAxis {
		get { return new Vector2(Axis(KeyCode.D, KeyCode.A), Axis(KeyCode.W, KeyCode.S)); }
	}

	public Vector2 LookAxis {
		get { return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")); }
	}

	//	Pressed this frame
	public bool KeyPressed(KEY key) {
		return Array.Exists(keyBindings[key], Input.GetKeyDown);
	}

	//	Held
	public bool KeyDown(KEY key) {
		if(key == KEY.LOOK)
			return LookAxis.x != 0 || LookAxis.y != 0;

		return Array.Exists(keyBindings[key], Input.GetKey);
	}

	//	Released this frame
	public bool KeyReleased(KEY key) {
		return Array.Exists(keyBindings[key], Input.GetKeyUp);
	}

	private float Axis(KeyCode positive, KeyCode negative) {
		return (Input.GetKey(positive) ? 1f : 0f) - (Input.GetKey(negative) ? 1f : 0f);
	}
}
