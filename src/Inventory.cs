/*
 * Holds collected key IDs, changed only through the add and remove events. It is not a component,
 * so its owner must call OnEnable and OnDisable itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory
{
    public List<int> keyIDs = new List<int>();
    
    public void OnEnable()
    {
        EventManager.AddListener<int>(EVENT.REMOVE_FROM_INVENTORY, OnRemoveFromInventory);
        EventManager.AddListener<int>(EVENT.ADD_TO_INVENTORY, OnAddToInventory);
    }
    
    public void OnDisable()
    {
        EventManager.RemoveListener<int>(EVENT.REMOVE_FROM_INVENTORY, OnRemoveFromInventory);
        EventManager.RemoveListener<int>(EVENT.ADD_TO_INVENTORY, OnAddToInventory);
    }

    private void OnRemoveFromInventory(int keyID)
    {
        // Walks backwards, so removing an element moves none that are still to be checked.
        for (int i = keyIDs.Count - 1; i >= 0; i--)
        {
            if (keyIDs[i] == keyID)
            {
                keyIDs.RemoveAt(i);
            }
        }
    }

    private void OnAddToInventory(int keyID)
    {
        keyIDs.Add(keyID);
    }

    private void OnEnterMenu()
    {
        // The UI receives the live list, not a copy.
        EventManager.TriggerEvent(EVENT.SEND_KEYS_TO_UI, keyIDs);
    }
}
