using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    // Objects of production that the menu part joins to (set in BuildProduction).
    internal static HPGenerator hpGenerator;
    internal static HeartIslandManager islandManager;
    internal static HeartIslandListView islandListView;
    internal static HeartPetManager petManager;
    internal static HeartPetListView petListView;
    internal static List<UpgradeItem> upgradeItems = new List<UpgradeItem>();

    static void BuildProduction()
    {
    }
}
