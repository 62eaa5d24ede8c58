using UnityEngine;

/// <summary>
/// Anything PlayerInteract reaches with E reacts through Interact.
/// </summary>
public abstract class Interactable : MonoBehaviour
{
    public abstract void Interact();
}
