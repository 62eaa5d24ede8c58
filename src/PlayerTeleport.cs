using UnityEngine;

public class PlayerTeleport : MonoBehaviour
{
    private Vector3 targetPosition; // The target position for teleportation

    /// <summary>
    /// The stored target is cleared after each Teleport, so a second call without a new target goes
    /// to the origin.
    /// </summary>
    public void SetTargetPosition(Vector3 position)
    {
        targetPosition = position;
    }

    public void Teleport()
    {
        if (this != null)
        {
            // Teleport the player to the target position
        transform.position = targetPosition;

        }
        else
        {
            Debug.LogError("Player not found!");
        }

        targetPosition = Vector3.zero;
    }
}
