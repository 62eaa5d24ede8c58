/*
 * Pressing E calls Interact on every Interactable found on colliders within interactRange of the
 * player, so several nearby objects can respond to one press.
 */
using UnityEngine;

public class PlayerInteract : MonoBehaviour
{
    public float interactRange = 2f;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            TryInteract();
        }
    }

    private void TryInteract()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, interactRange);

        foreach (var collider in colliders)
        {
            Interactable interactable = collider.GetComponent<Interactable>();
            if (interactable != null)
            {
                interactable.Interact();
            }
        }
    }
}
