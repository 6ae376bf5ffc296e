/// <summary>
/// Serializable record that pairs a start and end level with an amount.
/// </summary>
[System.Serializable]
public struct HPUpgradeRequireAmount
{
    public int SectionStartLevel;
    public int SectionEndLevel;
    public int Amount;
}
