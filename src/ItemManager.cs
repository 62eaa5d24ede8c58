using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inventory counts held items by name. Like SavedStats, a single instance survives scene
/// loads and duplicates created by reloaded scenes destroy themselves.
/// </summary>
public class ItemManager : MonoBehaviour
{
    public static ItemManager Instance;

    private Dictionary<string, int> itemCounts = new Dictionary<string, int>();

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public int GetItemCount(string itemName)
    {
        // An item never held counts as zero.
        return itemCounts.TryGetValue(itemName, out int count) ? count : 0;
    }

    public void PickUpItem(Item item)
    {
        IncreaseItemCount(item.itemName, 1);
    }

    public void IncreaseItemCount(string itemName, int amount)
    {
        itemCounts[itemName] = GetItemCount(itemName) + amount;
    }

    public void RemoveItems(string itemName, int amount)
    {
        itemCounts[itemName] = Mathf.Max(0, GetItemCount(itemName) - amount);
    }

    public void ClearAllItems()
    {
        itemCounts.Clear();
    }
}
