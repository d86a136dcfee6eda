/*
 * Each time it is enabled, fades in the child named Text, starting below zero alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextTransparencyEffect : MonoBehaviour
{
    private Text text;

    private void OnEnable()
    {
        text.color = new Color(text.color.r, text.color.g, text.color.b, -0.02f);
    }

    private void Awake()
    {
        text = transform.Find("Text").GetComponent<Text>();
    }

    void Update()
    {
        if (text.color.a < 1)
        {
            // Going from -0.02 to 1 takes 3400 frames.
            text.color = new Color(text.color.r, text.color.g, text.color.b, text.color.a + 0.0003f);
        }
    }
}
