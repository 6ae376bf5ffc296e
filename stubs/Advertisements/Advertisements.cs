// Stand-in for Unity Ads (UnityEngine.Advertisements): always initialized and ready; Show reports Finished a few frames later.
using System;
using System.Collections;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static Runner runner;

        public static bool isInitialized
        {
            get { return true; }
        }

        public static bool IsReady()
        {
            return true;
        }

        /// <summary>Reports Finished through the options' callback three frames later, as after a real ad.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            if (!runner)
            {
                GameObject obj = new GameObject("AdvertisementRunner");
                Object.DontDestroyOnLoad(obj);
                runner = obj.AddComponent<Runner>();
            }
            runner.StartCoroutine(Report(options, ShowResult.Finished));
        }

        private static IEnumerator Report(ShowOptions options, ShowResult result)
        {
            for (int i = 0; i < 3; i++)
            {
                yield return null;
            }
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }

        private class Runner : MonoBehaviour { }
    }
}
