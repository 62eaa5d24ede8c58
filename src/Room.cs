using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A room locks its doors on first player entry, spawns enemies, and reopens once every spawned
/// enemy has reported defeat.
/// </summary>
public class Room : MonoBehaviour
{   
    
    public int numberOfEnemiesToSpawn = 3; // Number of enemies to spawn
    public float spawnDelay = 1f; // Delay between enemy spawns
    [SerializeField] private float radiuss = 30f;
    public GameObject[] doors; // Array of doors in the room

    public GameObject[] enemyPrefabs; // Array of enemy prefabs
    public Transform[] spawnPoints; // Array of spawn points in the room
    
    public GameObject keyPrefab; // Prefab for the key
    
    private bool enemiesSpawned;
    private int enemiesDefeated;

    public GameObject pillarPrefab; // Prefab for the pillar

    private void OnTriggerEnter2D(Collider2D other)
    {
        // enemiesSpawned makes entry trigger only once, so later entries neither retoggle doors
        // nor respawn.
        if (other.CompareTag("Player") && !enemiesSpawned)
        {
            // Close the doors when the player enters the room
            foreach (GameObject door in doors)
            {
                DoorController doorController = door.GetComponent<DoorController>();
                if (doorController != null)
                {
                    // Doors are toggled, not set, so the open/closed result depends on each door
                    // starting open.
                    doorController.ToggleDoorState();
                }
              
            }
            
            StartCoroutine(SpawnEnemiesWithDelay());
            
            enemiesSpawned = true;
        }
    }
    
    private IEnumerator SpawnEnemiesWithDelay()
    {
        for (int i = 0; i < numberOfEnemiesToSpawn; i++)
        {
            // Choose a random enemy prefab
            GameObject enemyPrefab = enemyPrefabs[Random.Range(0, enemyPrefabs.Length)];

            // Choose a random spawn point
            Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];

            // Instantiate the enemy at the spawn point
            GameObject enemy = Instantiate(enemyPrefab, spawnPoint.position, Quaternion.identity);

            // Get the EnemyHealth component from the enemy prefab
            EnemyHealth enemyHealth = enemy.GetComponent<EnemyHealth>();

            if (enemyHealth != null)
            {
                // Enemies with neither EnemyHealth nor BossEnemy never report defeat, so the doors
                // would stay closed; an enemy with both reports twice.
                enemyHealth.OnDefeated += OnEnemyDefeated; // Subscribe to the death event
            }
            
            BossEnemy Boss = enemy.GetComponent<BossEnemy>();
            
            if (Boss != null)
            {
                Boss.OnDefeated += OnEnemyDefeated; // Subscribe to the death event
            }

            // Wait for the specified delay before spawning the next enemy
            yield return new WaitForSeconds(spawnDelay);
        }
    }
    
    private void OnEnemyDefeated()
    {
        enemiesDefeated++;

        if (AreAllEnemiesDefeated())
        {
            // All enemies defeated, perform any necessary actions
            OpenDoors();
            SpawnKey();
            SpawnPillar();
        }
    }

    private void SpawnPillar()
    {
        var Count = ItemManager.Instance.GetItemCount("Pillar");
        if (Count != 0)
        {
            Instantiate(pillarPrefab, transform.position, Quaternion.identity);

        }
        
        Debug.Log("Pillar spawned at: " + transform.position);

    }

    private bool AreAllEnemiesDefeated()
    {
        // Exact equality, so an extra defeat report past the total skips the reopen.
        return enemiesDefeated == numberOfEnemiesToSpawn;
    }

    private void OpenDoors()
    {
        foreach (GameObject door in doors)
        {
            DoorController doorController = door.GetComponent<DoorController>();
            if (doorController != null)
            {
                doorController.ToggleDoorState();
            }
        }
    }

    private void SpawnKey()
    {
        // Spawn the key at the center of the room
        if (keyPrefab != null)
        {
            Instantiate(keyPrefab, transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Radius exposed for other scripts; not used inside this class.
    /// </summary>
    public float GetRadius()
    {
        return radiuss;
    }
}
