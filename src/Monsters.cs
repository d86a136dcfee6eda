using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places, moves and hides the monsters. Each monster is made once from the monsters asset bundle,
/// which GameManager loads at a new game.
/// </summary>
[System.Serializable]
public class Monsters {
	private Dictionary<MONSTERS, GameObject> monsterObjects = new Dictionary<MONSTERS, GameObject>();

	public void SpawnMonster(MONSTERS monster, Vector3 location, Vector3 rotation, bool isIdleState) {
		if(!monsterObjects.ContainsKey(monster) || monsterObjects[monster] == null) {
			GameObject monsterObject = Object.Instantiate(GameManager.Instance.monstersAssetBundle.LoadAsset<GameObject>(monster.ToString()));
			monsterObject.AddComponent<Animator>();
			if(monster == MONSTERS.OUTSIDER)
				monsterObject.AddComponent<Outsider>();

			monsterObjects[monster] = monsterObject;
		}

		MoveMonster(monster, location, rotation, isIdleState);
	}

	public void DisableMonster(MONSTERS monster) {
		if(monsterObjects.ContainsKey(monster))
			monsterObjects[monster].SetActive(false);
	}

	public void MoveMonster(MONSTERS monster, Vector3 location, Vector3 rotation, bool isIdleState) {
		GameObject monsterObject = monsterObjects[monster];
		monsterObject.transform.position = location;
		monsterObject.transform.localRotation = Quaternion.Euler(rotation);
		monsterObject.SetActive(true);

		// An idle monster stands in its idle animation until an action moves it again.
		if(isIdleState)
			monsterObject.GetComponent<Animator>().Play("Idle", 0, 0f);
	}
}
