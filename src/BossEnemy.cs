using UnityEngine;

/// <summary>
/// A boss's health starts full; at zero or below it reports defeat once and leaves the level.
/// </summary>
public class BossEnemy : MonoBehaviour
{
    public float maxHealth = 30f;
    private float currentHealth;
    private bool defeated;

    public event System.Action OnDefeated; // Room subscribes to count defeats

    private void Awake()
    {
        currentHealth = maxHealth;
    }

    public void TakeDamage(float damage)
    {
        currentHealth -= damage;

        // The object leaves at the end of the frame, so the flag keeps a second hit in the same
        // frame from reporting again.
        if (currentHealth <= 0 && !defeated)
        {
            defeated = true;
            OnDefeated?.Invoke();
            Destroy(gameObject);
        }
    }
}
