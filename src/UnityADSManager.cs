/*
 * Shows a Unity Ads advertisement on request and reports through a callback whether it was watched
 * to the end. ShowAD stores the caller's callback. ADResult, set as the show result handler,
 * passes the outcome to that callback and adds ad-watch quest progress. The class is a Singleton,
 * so callers reach it through Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityADSManager : Singleton<UnityADSManager>
{
    public const string AdsID = "YOUR_UNITY_ADS_GAME_ID";

    public bool IsTestMode = true;

    public bool IsInitialized => Advertisement.isInitialized;

    protected override void Start()
    {
        base.Start();
        StartCoroutine(InitADS());
    }

    IEnumerator InitADS()
    {
        while (!Advertisement.isInitialized || !Advertisement.IsReady())
        {
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Holds only the latest caller, so a second ShowAD before the first result arrives replaces
    /// it.
    /// </summary>
    private Action<bool> lastCallBack;
    /// <summary>
    /// When no ad is ready, the callback gets false at once and nothing is stored.
    /// </summary>
    public void ShowAD(Action<bool> callback)
    {
        if (Advertisement.IsReady())
        {
            lastCallBack = callback;
            ShowOptions options = new ShowOptions();
            options.resultCallback += ADResult;
            Advertisement.Show(string.Empty, options);
        }
        else
        {
            callback(false);
        }
    }

    private void ADResult(ShowResult result)
    {
        bool completed = false;
        // Only an ad watched to its end counts: it grants quest progress and reports true.
        if (result == ShowResult.Finished)
        {
            if (QuestManager.Instance)
                QuestManager.Instance.AddQuestProgress(QuestItems.AdWatchCount);
            completed = true;
        }
        else
        {
            completed = false;
        }
        if (lastCallBack != null)
        {
            lastCallBack(completed);
        }
    }
}
