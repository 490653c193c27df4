/*
 * Spawn strategy asset that hands out each prefab for a run of spawn indices and keeps the last
 * prefab for every index beyond that.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Default Spawn Strategy", menuName = "Spawn Strategies/Default Spawn Strategy")]
public class DefaultSpawnStrategy : SpawnStrategy
{
    #region Variables

    [SerializeField]
    private GameObject[] _spawnPrefabs;
    [SerializeField]
    private int _spawnQuantityPerPrefab = 3;

    #endregion Variables

    #region Methods

    public override GameObject GetSpawnPrefab(int spawnIndex)
    {
        // With 3 per prefab and 2 prefabs, indices 0–2 get the first prefab and 3 onward get the
        // second.
        return _spawnPrefabs[spawnIndex / _spawnQuantityPerPrefab < _spawnPrefabs.Length ? spawnIndex / _spawnQuantityPerPrefab : _spawnPrefabs.Length - 1];
    }

    #endregion Methods
}
