using UnityEngine;

/// <summary>
/// A door starts open; each toggle closes or opens it, and a closed door's collider blocks the way.
/// </summary>
public class DoorController : MonoBehaviour
{
    private bool isOpen = true;
    private Collider2D doorCollider;

    private void Awake()
    {
        doorCollider = GetComponent<Collider2D>();
        doorCollider.enabled = !isOpen;
    }

    public void ToggleDoorState()
    {
        isOpen = !isOpen;
        doorCollider.enabled = !isOpen;
    }
}
