using UnityEngine;

/// <summary>
/// A bullet flies along the direction its turret gives and hurts the player it reaches.
/// </summary>
public class BulletMovement : MonoBehaviour
{
    public float speed = 5f;
    public int damage = 1;
    private Vector3 direction;

    public void SetBulletDirection(Vector3 newDirection)
    {
        direction = newDirection.normalized;
    }

    private void Update()
    {
        transform.position += direction * speed * Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<PlayerHealth>().TakeDamage(damage);
            Destroy(gameObject);
        }
    }
}
