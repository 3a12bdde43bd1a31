using System.Collections.Generic;
using UnityEngine;

public class RandomItemSpawner : MonoBehaviour
{
    public List<GameObject> ItemPrefabs = new List<GameObject>();

    private readonly List<GameObject> SpawnedItems = new List<GameObject>();

    /// <summary>
    /// Spawns one of the item prefabs at random at this spawner's pose, moving with the given velocities.
    /// </summary>
    public void SpawnItems(Vector3 Velocity, Vector3 AngularVelocity)
    {
        // ItemPrefabs must not be empty, because Random.Range(0, 0) gives 0 and indexing then
        // throws. With one prefab, that prefab is always picked.
        GameObject Prefab = ItemPrefabs[Random.Range(0, ItemPrefabs.Count)];
        GameObject Item = Instantiate(Prefab, transform.position, transform.rotation);

        Rigidbody ItemRigidbody = Item.GetComponent<Rigidbody>();
        // An item without a Rigidbody spawns at rest.
        if (ItemRigidbody != null)
        {
            ItemRigidbody.velocity = Velocity;
            ItemRigidbody.angularVelocity = AngularVelocity;
        }
        SpawnedItems.Add(Item);
    }

    public void CleanupItems()
    {
        for (int i = 0; i < SpawnedItems.Count; i++)
        {
            Destroy(SpawnedItems[i]);
        }
        // Only items spawned here are destroyed, and the list is cleared so that it keeps no
        // destroyed items.
        SpawnedItems.Clear();
    }
}
