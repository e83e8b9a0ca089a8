// Stand-in for the rewarded-video ad service: shows a placement and reports whether the viewer
// watched it to the end, as the host says through nextWatched (closed early when nothing is said).
using System;

namespace Ads
{
    public static class RewardedVideo
    {
        public static bool nextWatched;

        public static void Show(string placement, Action<bool> onClosed)
        {
            bool watched = nextWatched;
            nextWatched = false;
            Console.WriteLine("[Ads] rewarded video " + placement + (watched ? " watched" : " closed early"));
            onClosed(watched);
        }
    }
}
