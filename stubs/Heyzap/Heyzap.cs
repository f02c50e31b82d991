// Stand-in for the Heyzap ads plug-in: rewarded videos and interstitials that "show" by printing a line.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int flags)
        {
            Console.WriteLine("[heyzap] started (publisher " + publisherId + ", flags " + flags + ")");
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;
        static bool available;

        /// <summary>Set by a test's own call: the next video shown is closed before its end.</summary>
        public static bool SkipNext;

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Fetch()
        {
            available = true;
            Tell("available");
        }

        public static bool IsAvailable()
        {
            return available;
        }

        /// <summary>
        /// Here Show reports show, the result and hide at once, inside the call; the real SDK plays
        /// the video and reports these states later.
        /// </summary>
        public static void Show()
        {
            if (!available)
            {
                Tell("failed");
                return;
            }
            Console.WriteLine("[heyzap] rewarded video shows");
            available = false;
            Tell("show");
            Tell(SkipNext ? "incentivized_result_incomplete" : "incentivized_result_complete");
            SkipNext = false;
            Tell("hide");
        }

        static void Tell(string adState)
        {
            AdDisplayListener l = listener;
            if (l != null) l(adState, "default");
        }
    }

    public static class HZInterstitialAd
    {
        static bool available;

        public static void Fetch()
        {
            available = true;
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void Show()
        {
            if (!available) return;
            Console.WriteLine("[heyzap] interstitial ad shows");
            available = false;
        }
    }
}
