/*
 * Forwards pointer down, up, enter and exit over this UI element as INTERACT_UI events. Each event
 * carries the interaction kind and the element's RectTransform, so one listener can serve every
 * such element.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractableUIElement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,IPointerDownHandler,IPointerUpHandler
{
	private RectTransform rectTransform;
	
	private void Awake()
	{
		// Cached once so each event passes the same transform.
		rectTransform = GetComponent<RectTransform>();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		EventManager.TriggerEvent(EVENT.INTERACT_UI, INTERACTION.MOUSE_DOWN, rectTransform);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		EventManager.TriggerEvent(EVENT.INTERACT_UI, INTERACTION.MOUSE_UP, rectTransform);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		EventManager.TriggerEvent(EVENT.INTERACT_UI, INTERACTION.MOUSE_ENTER, rectTransform);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		EventManager.TriggerEvent(EVENT.INTERACT_UI, INTERACTION.MOUSE_EXIT, rectTransform);
	}
}
