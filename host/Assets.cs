using UnityEngine;

/// <summary>What the asset database holds for Resources.Load: the animator controllers.</summary>
public static class Assets
{
    public static void Register()
    {
    }
}
