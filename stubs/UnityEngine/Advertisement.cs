// Stand-in for the Unity Ads service, not the service itself: no network and no real ad. It is ready once
// initialized, and showing a video ad prints that one was shown.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        internal static string gameId;

        public static void Initialize(string gameId) => Advertisement.gameId = gameId;
        public static bool IsReady() => gameId != null;
        public static void Show() => Console.WriteLine("[video ad shown]");
    }
}
