/*
 * Holds one pet definition read from JSON, with the inherited level, titles and explanation filled
 * by the constructor.
 */
using UnityEngine;

[System.Serializable]
public class HeartPetData : BaseUpgradeListItem
{
    public int PetID;
    public int requiredHugLevel;
    public int unlockLevel;
    public string SpriteName;
    public string iconName;


    public HeartPetData(int _id, int _level, int _reqLevel, int _unlockLevel, string _nameKR, string _nameEN, string _spriteName, string _explain, string _icon)
    {
        PetID = _id;
        Level = _level;
        requiredHugLevel = _reqLevel;
        unlockLevel = _unlockLevel;
        ItemTitleKR = _nameKR;
        ItemTItleEN = _nameEN;
        SpriteName = _spriteName;
        Explain = _explain;
        iconName = _icon;
    }

    /// <summary>
    /// HeartPetDataManager joins this prefix with a pet's LEVEL value to form the PlayerPrefs key
    /// for unlockLevel.
    /// </summary>
    public static string UnlockLevelName = "HeartPetUnlockHugLevel_";

}
