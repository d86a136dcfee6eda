/*
 * Tags a menu object with the menu screen it belongs to.
 */
using UnityEngine;

public class MenuElement : MonoBehaviour
{
    public enum ElementType
    {
        Main,
        Pause,
        Options,
        Gameplay,
        Graphics,
        Audio,
        Controls,
        Save,
        YesNo
    }

    public ElementType type;
}
