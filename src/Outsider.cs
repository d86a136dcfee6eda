using UnityEngine;

/// <summary>
/// The outsider monster. Interactables that react to a monster's touch look for this component.
/// </summary>
public class Outsider : MonoBehaviour {
}
