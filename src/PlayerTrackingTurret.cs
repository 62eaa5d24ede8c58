using UnityEngine;

/// <summary>
/// The player is looked up once on Start; a player created later is never tracked.
/// </summary>
public class PlayerTrackingTurret : MonoBehaviour
{
    public float rotationSpeed = 5f;
    public float trackingRange = 10f;
    private Transform player;

    void Start()
    {
        if(GameObject.FindGameObjectWithTag("Player") != null)
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }

    void LateUpdate()
    {
        // Check if the player is within tracking range
        if (player != null && Vector3.Distance(transform.position, player.position) <= trackingRange)
        {
            // Calculate the direction towards the player
            Vector3 direction = player.position - transform.position;

            // Calculate the rotation to face the player
            Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward, direction);

            // Apply smooth rotation using Quaternion.Slerp
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }
    }
}
