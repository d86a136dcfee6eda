/*
 * Whenever TOGGLE_LIGHTS fires, flips the active state of each direct child that has a Light.
 * Other children and deeper descendants are left alone.
 */
using UnityEngine;

public class LightSwitcher : MonoBehaviour
{
    private void OnEnable()
    {
        EventManager.AddListener(EVENT.TOGGLE_LIGHTS, ToggleLight);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EVENT.TOGGLE_LIGHTS, ToggleLight);
    }

    public void ToggleLight()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.GetComponent<Light>())
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
                else
                {
                    transform.GetChild(i).gameObject.SetActive(true);
                }
            }
        }
    }
}
