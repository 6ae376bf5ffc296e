/*
 * Serializable record for one heart island, filled from a JSON row by HeartIslandDataManager.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

[Serializable]
public class HeartIslandData : BaseUpgradeListItem
{
    public int IslandID;
    public int unlockLevel;
    public float HPGenerateTime;

    public string SpriteName;
    public string iconName;

    public HeartIslandData(int _id, int _level, int _unlockLevel, string _nameKR, string _nameEN,
    string _spriteName, string _explain, string _icon) : base()
    {
        IslandID = _id;
        Level = _level;
        unlockLevel = _unlockLevel;
        ItemTitleKR = _nameKR;
        ItemTItleEN = _nameEN;
        SpriteName = _spriteName;
        Explain = _explain;
        iconName = _icon;
    }

    /// <summary>
    /// PlayerPrefs key prefix for the saved unlock level; the manager appends the LEVEL field, not
    /// IslandID.
    /// </summary>
    public static string UnlockLevelName = "HeartIslandUnlockLevel_";
}
