using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Loads by name, so "Game" must be listed in the build settings.
    /// </summary>
    public void BackToMain()
    {
        SceneManager.LoadScene("Game");
    }
}
