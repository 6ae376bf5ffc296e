/*
 * A singleton holding the current game state (Lobby, GamePlaying or Paused) and a play manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameFlowManager : Singleton<GameFlowManager>
{

    public GameState gameState;

    public PlayManager playManager; //Used in GamePlaying state

    public enum GameState
    {
        Lobby, GamePlaying, Paused
    }
}
