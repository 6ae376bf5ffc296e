/*
 * Holds the prime heart and reloads the "Game" scene to return to the lobby.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HeartCombineManager : MonoBehaviour
{
    public HeartSplitHI PrimeHeart;

    public void BackToLobby()
    {
        SceneManager.LoadScene("Game");
    }
}
