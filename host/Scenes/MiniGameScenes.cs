using UnityEngine;

/// <summary>The HitHug and SpeedHug mini-game scenes.</summary>
public static class MiniGameScenes
{
    public static void BuildHitHug()
    {
        TitleScenes.EnsureManagers();
    }

    public static void BuildSpeedHug()
    {
        TitleScenes.EnsureManagers();
    }
}
