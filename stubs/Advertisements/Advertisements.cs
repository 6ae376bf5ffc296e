// Stand-in for Unity Ads (UnityEngine.Advertisements): initialized and ready; Show reports Finished a few frames later
// (a test may set the service down or the result to Skipped).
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

        /// <summary>Whether the ads service is up, and what the next ad reports: only a test's own call changes them.</summary>
        public static bool TestInitialized = true;
        public static ShowResult TestResult = ShowResult.Finished;

        public static bool isInitialized
        {
            get { return TestInitialized; }
        }

        public static bool IsReady()
        {
            return true;
        }

        /// <summary>Reports the result through the options' callback three frames later, as after a real ad.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            if (!runner)
            {
                GameObject obj = new GameObject("AdvertisementRunner");
                Object.DontDestroyOnLoad(obj);
                runner = obj.AddComponent<Runner>();
            }
            runner.StartCoroutine(Report(options, TestResult));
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
