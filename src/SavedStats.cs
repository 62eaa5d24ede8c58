/*
 * Keeps the player's health in one object that survives scene loads; the first instance becomes
 * Instance and later duplicates destroy themselves.
 */
using UnityEngine;

public class SavedStats : MonoBehaviour
{
    public static SavedStats Instance;

    private int playerHealth = 6;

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

    public int GetPlayerHealth()
    {
        return playerHealth;
    }

    public void SetPlayerHealth(int health)
    {
        playerHealth = health;
    }
}
