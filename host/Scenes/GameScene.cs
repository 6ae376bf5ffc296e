using UnityEngine;

/// <summary>The Game scene, as its scene file holds it: the lobby, then production, then the menus.</summary>
public static partial class GameScene
{
    public static void Build()
    {
        TitleScenes.EnsureManagers();
        BuildLobby();
        BuildProduction();
        BuildMenus();
        B.FillAll();
    }
}
