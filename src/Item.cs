using UnityEngine;

/// <summary>
/// An item in the level; interacting picks it up into ItemManager under its name and takes it out
/// of the level.
/// </summary>
public class Item : Interactable
{
    public string itemName; // Name the inventory counts, e.g. "HealthUp"

    public override void Interact()
    {
        ItemManager.Instance.PickUpItem(this);
        Destroy(gameObject);
    }
}
