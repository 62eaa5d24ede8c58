/*
 * On left click, spawns a sword prefab aimed at the mouse and parented to spawnTransform, then
 * destroys it after destroyDelay. Coffee items shorten both the cooldown and the sword's lifetime,
 * and Baguette items enlarge it.
 */
using UnityEngine;

public class SwordControl : MonoBehaviour
{
    public GameObject prefabToSpawn;
    public Transform spawnTransform;
    public float destroyDelay = 5f;
    public float spawnCooldown = 2f;
    public float swordSizeMultiplier = 1f;

    public Animator animationControler;

    private float lastSpawnTime;

    void Update()
    {
        var count = ItemManager.Instance.GetItemCount("Coffee");
        // Each Coffee item cuts 0.05 s from both values, and any Inspector values are overwritten
        // every frame; e.g. 2 items give 0.2 s. From 4 items on the lifetime stays at 0.1, and
        // from 5 items the cooldown stays at 0.05.
        spawnCooldown = .3f - .05f * count;
        destroyDelay = .3f - .05f * count;
        if (spawnCooldown < .05f)
        {
            spawnCooldown = .05f;
        }

        if (destroyDelay < .1f)
        {
            destroyDelay = .1f;
        }
        
        if (Input.GetMouseButtonDown(0) && Time.time - lastSpawnTime >= spawnCooldown)
        {
            SpawnPrefab();
            lastSpawnTime = Time.time;

        }
    }

    void SpawnPrefab()
    {
        if (prefabToSpawn != null && spawnTransform != null)
        {
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 direction = mousePosition - spawnTransform.position;
            direction.Normalize();

            // Calculate the rotation angle based on the direction
            float rotationAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // Subtracting 90 degrees points the prefab's up axis, rather than its right axis,
            // toward the mouse.
            rotationAngle -= 90;

            // Rotate the spawn transform
            spawnTransform.rotation = Quaternion.Euler(0f, 0f, rotationAngle);

            // Instantiate the prefab at the spawn transform position
            GameObject spawnedPrefab = Instantiate(prefabToSpawn, spawnTransform.position, spawnTransform.rotation);
            
            var count = ItemManager.Instance.GetItemCount("Baguette");
            // Each Baguette item adds 10 percent to the sword's scale; e.g. 2 items give 1.2
            // times.
            swordSizeMultiplier = 1f + (0.1f * count);
            // Parented so the sword follows spawnTransform while it exists.
            spawnedPrefab.transform.parent = spawnTransform;
            spawnedPrefab.transform.localScale *= swordSizeMultiplier;
            spawnedPrefab.SetActive(true);
            

            // Destroy the spawned prefab after a specified delay
            Destroy(spawnedPrefab, destroyDelay);
        }
        else
        {
            Debug.LogError("Prefab or spawn transform not assigned to the SwordControl script!");
        }
    }
}
