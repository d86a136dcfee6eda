using UnityEngine;

/// <summary>
/// What MONSTER_ACTION asks of a monster. DISABLE needs no place, so it has a shorter constructor.
/// </summary>
public class MonsterActionParameters {
	public MONSTER_ACTION Action;
	public MONSTERS Monster;
	public Vector3 Location;
	public Vector3 Rotation;
	public bool IsIdleState;

	public MonsterActionParameters(MONSTER_ACTION action, MONSTERS monster) {
		Action = action;
		Monster = monster;
	}

	public MonsterActionParameters(MONSTER_ACTION action, MONSTERS monster, Vector3 location, Vector3 rotation, bool isIdleState) : this(action, monster) {
		Location = location;
		Rotation = rotation;
		IsIdleState = isIdleState;
	}
}
