using UnityEngine;

/// <summary>
/// Picks the prefab for the n-th spawn.
/// </summary>
public abstract class SpawnStrategy : ScriptableObject
{
    public abstract GameObject GetSpawnPrefab(int spawnIndex);
}
