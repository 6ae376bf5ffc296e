/*
 * Places a heart island for each existing production generator at startup and for each new
 * purchase. Each island is positioned by its ID among the children of HeartIslandPositions.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class HeartIslandManager : Singleton<HeartIslandManager>
{
    public HeartIsland HeartIslandPrefab;
    public Transform HeartIslandPositions;

    protected override void Start()
    {
        base.Start();
        foreach (KeyValuePair<int, HeartIslandHPGenerator> hiGenerator in HPGenerator.Instance.hiGenerators)
        {
            GenerateHeartIsland(hiGenerator.Value.data.IslandID, false);
            hiGenerator.Value.StartProduction();
        }
    }

    public void GenerateHeartIsland(int _id, bool StartImmediate = false)
    {
        HeartIslandHPGenerator generator = HPGenerator.Instance.GetHIGenerator(_id);
        if (generator == null)
            return;
        HeartIsland island = Instantiate(HeartIslandPrefab);
        island.transform.SetParent(transform, false);
        // Island ID 1 uses child 0, so HeartIslandPositions needs a child for every ID.
        island.transform.position = HeartIslandPositions.GetChild(_id - 1).position;

        island.InitializeIsland(generator);

        // Start begins production separately, so it passes false here.
        if(StartImmediate)
            generator.StartProduction();
    }

    void Update()
    {
    }
}
