/*
 * Stand-in for the Unity Ads service (UnityEngine.Advertisements): an ad is ready once the service
 * is initialized, unless the host runs offline; Show prints the placement and reports the result,
 * Finished unless a test has asked for another.
 */
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Host: no network, so no ad is ever ready.</summary>
        public static bool offline;
        /// <summary>What a shown ad reports.</summary>
        public static ShowResult result = ShowResult.Finished;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            Console.WriteLine("ads: initialized for game " + gameId);
        }

        public static bool IsReady() => IsReady(null);

        public static bool IsReady(string placementId) => isInitialized && !offline;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine($"ads: showing {placementId ?? "the default placement"}, {result}");
            showOptions?.resultCallback?.Invoke(result);
        }

        internal static void Reset()
        {
            isInitialized = offline = false;
            result = ShowResult.Finished;
        }
    }
}
