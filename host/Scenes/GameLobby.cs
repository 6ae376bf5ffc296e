using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    // Objects of the lobby that the production and menu parts join to (set in BuildLobby).
    internal static Canvas canvas;
    internal static Camera mainCamera;
    internal static GameUI gameUI;
    internal static PlayManager playManager;
    internal static PrimeHeart primeHeart;
    internal static PlayerController player;
    internal static HeartCreator heartCreator;
    internal static ToastDialog toast;
    internal static YesNoDialog yesNoDialog, noticeDialog;
    internal static HeartIslandUnlockDialog islandUnlockDialog;
    internal static NewHeartPopup newHeartPopup;
    internal static HealingTalkLetter letter;
    internal static TextBallon textBallon;

    static void BuildLobby()
    {
    }
}
