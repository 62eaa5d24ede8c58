/*
 * Fires bulletPrefab from shootingPoint every shootInterval seconds while the object tagged Player
 * is within detectionRange, sending each bullet along shootingPoint's right axis.
 */
using UnityEngine;

public class Turret : MonoBehaviour
{
    public GameObject bulletPrefab;
    public Transform shootingPoint;
    public float shootInterval = 1f;
    public float detectionRange = 10f;
    
    private float timeSinceLastShot;
    private Transform player;

    void Start()
    {
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }
    
    void Update()
    {
        if (player != null)
        {
            if (Vector3.Distance(transform.position, player.position) <= detectionRange)
            {
                // The timer only advances while the player is in range, so time spent out of range
                // doesn't count toward the next shot.
                timeSinceLastShot += Time.deltaTime;

                if (timeSinceLastShot >= shootInterval)
                {
                    Shoot();
                    timeSinceLastShot = 0f;
                }
            }
        }
    }

    void Shoot()
    {
        GameObject bullet = Instantiate(bulletPrefab, shootingPoint.position, shootingPoint.rotation);
        // The direction goes to whichever of the two bullet movement components the prefab
        // carries; with neither, the bullet is still spawned but gets no direction.
        if (bullet.GetComponent<BulletMovement>() != null)
        {
            bullet.GetComponent<BulletMovement>().SetBulletDirection(shootingPoint.right);
        }
        else if (bullet.GetComponent<BulletMovementPurple>() != null)
        {
            bullet.GetComponent<BulletMovementPurple>().SetBulletDirection(shootingPoint.right);
        }
    }
}
