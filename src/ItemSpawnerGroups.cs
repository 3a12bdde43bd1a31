using System;
using System.Collections.Generic;

/// <summary>
/// One set of cargo spawners on a trailer; a trailer fills one group at random.
/// </summary>
[Serializable]
public class ItemSpawnerGroups
{
    public List<RandomItemSpawner> ItemSpawners = new List<RandomItemSpawner>();
}
