/*
 * Builds a level at Start by placing room prefabs at random positions and pushing each one away
 * until it clears other rooms. All alwaysAppearRooms are placed, then half of optionalRooms
 * rounded up, then between minRandomRooms and maxRandomRooms of randomRooms, then one boss room;
 * within a group no prefab is chosen twice. Every placed room goes through MoveRoomsIfOverlap,
 * which looks for colliders tagged RoomTrigger that belong to other rooms.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomMovement : MonoBehaviour
{
    public float moveDistance = 1f;

    public float randDistanceX = 100f;
    public float randDistanceY = 100f;
    
    public int minRandomRooms = 1;
    public int maxRandomRooms = 3;

    public GameObject[] alwaysAppearRooms;
    public GameObject[] optionalRooms;
    public GameObject[] randomRooms;
    public GameObject[] bossRooms;

    void Start()
    {
        InstantiateRooms(alwaysAppearRooms);
        InstantiateRandomPercentageOfRooms(optionalRooms, 0.5f);
        InstantiateRandomNumberOfRooms(randomRooms, minRandomRooms, maxRandomRooms);
        InstantiateSingleRoom(bossRooms);
    }

    void InstantiateRooms(GameObject[] rooms)
    {
        foreach (GameObject room in rooms)
        {
            Vector3 randomPosition = GetRandomPosition();
            GameObject newRoom = Instantiate(room, randomPosition, Quaternion.identity);
            MoveRoomsIfOverlap(newRoom);
        }
    }

    void InstantiateRandomPercentageOfRooms(GameObject[] rooms, float percentage)
    {
        // Example: 5 optional rooms at 0.5 give CeilToInt(2.5) = 3 distinct rooms.
        int numRoomsToInstantiate = Mathf.CeilToInt(rooms.Length * percentage);

        List<int> instantiateIndices = new List<int>();

        // Draws indices until enough distinct ones are found; with an empty array the target is
        // zero and the loop does not run.
        while (instantiateIndices.Count < numRoomsToInstantiate)
        {
            int randomIndex = Random.Range(0, rooms.Length);

            if (!instantiateIndices.Contains(randomIndex))
            {
                instantiateIndices.Add(randomIndex);

                Vector3 randomPosition = GetRandomPosition();
                GameObject newRoom = Instantiate(rooms[randomIndex], randomPosition, Quaternion.identity);
                MoveRoomsIfOverlap(newRoom);
            }
        }
    }

    void InstantiateRandomNumberOfRooms(GameObject[] rooms, int min, int max)
    {
        // Integer Random.Range excludes its upper bound, hence max + 1; capping at the array
        // length lets the distinct-index loop finish. E.g. min 1, max 3 with 2 rooms: a draw of 3
        // becomes 2.
        int numRoomsToInstantiate = Mathf.Min(Random.Range(min, max + 1), rooms.Length);

        List<int> instantiateIndices = new List<int>();

        while (instantiateIndices.Count < numRoomsToInstantiate)
        {
            int randomIndex = Random.Range(0, rooms.Length);

            if (!instantiateIndices.Contains(randomIndex))
            {
                instantiateIndices.Add(randomIndex);
                Vector3 randomPosition = GetRandomPosition();
                GameObject newRoom = Instantiate(rooms[randomIndex], randomPosition, Quaternion.identity);
                MoveRoomsIfOverlap(newRoom);
            }
        }
    }

    void InstantiateSingleRoom(GameObject[] rooms)
    {
        // Picks one prefab, so the array needs at least one entry.
        int randomIndex = Random.Range(0, rooms.Length);
        Vector3 randomPosition = GetRandomPosition();
        GameObject newRoom = Instantiate(rooms[randomIndex], randomPosition, Quaternion.identity);
        MoveRoomsIfOverlap(newRoom);
    }

    Vector3 GetRandomPosition()
    {
        // Float Random.Range includes both ends, so positions fall within plus or minus
        // randDistanceX and randDistanceY of the origin.
        float randomX = Random.Range(-randDistanceX, randDistanceX);
        float randomY = Random.Range(-randDistanceY, randDistanceY);
        return new Vector3(randomX, randomY, 0f);
    }

    void MoveRoomsIfOverlap(GameObject room)
    {
        // Earlier rooms were moved by their transforms only; the physics world takes their new
        // places before the overlap query looks for them.
        Physics2D.SyncTransforms();
        // The scan repeats after any move, since pushing away from one room can bring this room
        // near another.
        bool overlap = true;
        while (overlap)
        {
            overlap = false;
            foreach (Collider2D collider in Physics2D.OverlapCircleAll(room.transform.position, 25f))
            {
                if (collider.CompareTag("RoomTrigger") && !collider.transform.IsChildOf(room.transform))
                {
                    // Moving back by the full distance doubles the gap to that collider: a room 10
                    // units from it ends up 20 units away on the opposite side.
                    Vector2 direction = (collider.transform.position - room.transform.position).normalized;
                    float distance = Vector2.Distance(collider.transform.position, room.transform.position);
                    room.transform.position -= (Vector3)direction * distance;
                    overlap = true;
                }
            }
        }
    }
}
