/*
 * Pages through the children of PageRoot, showing one at a time and wrapping at both ends; Show
 * opens it with an optional callback that QuitTutorial runs before hiding.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {

    public GameObject PageRoot;

    public int CurrentIndex;

    private System.Action EndCallback;

    /// <summary>
    /// Every enable hides all pages and shows the first, so PageRoot needs at least one child.
    /// </summary>
    private void OnEnable()
    {
        CurrentIndex = 0;
        for(int i = 0; i < PageRoot.transform.childCount; i++)
        {
            PageRoot.transform.GetChild(i).gameObject.SetActive(false);
        }

        PageRoot.transform.GetChild(0).gameObject.SetActive(true);
    }

    public void NextPage()
    {
        int prevIndex = CurrentIndex;

        // With three pages, NextPage from index 2 returns to 0, and PrevPage from 0 goes to 2.
        if (CurrentIndex + 1 >= PageRoot.transform.childCount)
        {
            CurrentIndex = 0;
        }
        else
        {
            CurrentIndex++;
        }

        PageRoot.transform.GetChild(prevIndex).gameObject.SetActive(false);
        PageRoot.transform.GetChild(CurrentIndex).gameObject.SetActive(true);
    }

    public void PrevPage()
    {
        int prevIndex = CurrentIndex;
        if(CurrentIndex - 1 < 0)
        {
            CurrentIndex = PageRoot.transform.childCount - 1;
        }
        else
        {
            CurrentIndex--;
        }

        PageRoot.transform.GetChild(prevIndex).gameObject.SetActive(false);
        PageRoot.transform.GetChild(CurrentIndex).gameObject.SetActive(true);
    }

    public void QuitTutorial()
    {
        // Writes 0 under DataController.FirstStart and resets timeScale to 1 before the callback
        // runs.
        PlayerPrefs.SetInt(DataController.FirstStart, 0);
        Time.timeScale = 1;

        if(EndCallback != null)
        {
            EndCallback();
        }

        gameObject.SetActive(false);
        
    }

    public void Show(System.Action _endCallback = null)
    {
        // Activating first triggers OnEnable, so each Show starts at page 0.
        gameObject.SetActive(true);
        EndCallback = _endCallback;
    }
}
