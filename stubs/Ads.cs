// Stand-in for the rewarded-ad network: no ad is ready unless a test makes one ready (MakeReady);
// an ad that is shown is watched to the end.
using System;

namespace Ads {
    public static class RewardedAds {
        static bool ready;

        public static bool IsReady() {
            return ready;
        }

        /// <summary>
        /// onClosed(true) when the ad was watched; onClosed(false) when none was ready.
        /// </summary>
        public static void Show(Action<bool> onClosed) {
            if (!ready) {
                onClosed(false);
                return;
            }
            ready = false;
            onClosed(true);
        }

        public static void MakeReady() {
            ready = true;
        }

        internal static void Reset() {
            ready = false;
        }
    }
}
