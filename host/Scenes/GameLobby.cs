using UnityEngine;

public static partial class GameScene
{
    static void BuildLobby()
    {
    }
}
