/*
 * Spawns the player prefab as a child of this object in Awake, then on the first Update moves it
 * onto this object's position.
 */
using UnityEngine;

public class PlayerSpawn : MonoBehaviour
{
    public GameObject player;
    private GameObject spawnedPlayer;
    private bool moved;
    
    void Awake()
    {
        spawnedPlayer = Instantiate(player, gameObject.transform);
    }

    // Update is called once per frame
    void Update()
    {
        if (!moved)
        {
            spawnedPlayer.transform.position = gameObject.transform.position;   
            moved = true;
        }
    }
}
