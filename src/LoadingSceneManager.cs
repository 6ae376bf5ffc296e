/*
 * Loads scenes through a loading scene: the static LoadScene records the target and opens
 * LoadingScene, whose instance then loads the target asynchronously while filling progressBar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingSceneManager : MonoBehaviour
{
    [SerializeField]
    private Image progressBar;
    static public string nextScene = "Title";
    private string nextSceneName;
    

	// Use this for initialization
	void Start () {
        StartCoroutine(LoadScene());
	}

    static public void LoadScene(string sceneName)
    {
        nextScene = sceneName;
        SceneManager.LoadScene("LoadingScene");
    }

    IEnumerator LoadScene()
    {
        yield return null;

        AsyncOperation op = SceneManager.LoadSceneAsync(nextScene);
        // With activation held back, Unity reports progress only up to 0.9, so that marks the load
        // as done; the switch waits until the bar reaches exactly 1, which Lerp gives once timer
        // reaches 1.
        op.allowSceneActivation = false;

        float timer = 0f;
        while(!op.isDone)
        {
            yield return new WaitForEndOfFrame();

            timer += Time.deltaTime;

            if(op.progress >= 0.9f)
            {
                progressBar.fillAmount = Mathf.Lerp(progressBar.fillAmount, 1f, timer);

                if(progressBar.fillAmount == 1f)
                    op.allowSceneActivation = true;
            }

            else
            {
                progressBar.fillAmount = Mathf.Lerp(progressBar.fillAmount, op.progress, timer);
                // Resetting timer when the bar catches up restarts the easing toward the next
                // progress value.
                if(progressBar.fillAmount >= op.progress)
                    timer = 0f;
            }
        }
    }
}
