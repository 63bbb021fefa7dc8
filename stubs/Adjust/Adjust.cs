// Stand-in for the Adjust SDK (install and event tracking): trackEvent only logs the event token.
namespace com.adjust.sdk {
    public class AdjustEvent {
        public readonly string eventToken;
        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }
    }

    public static class Adjust {
        public static void trackEvent(AdjustEvent adjustEvent) {
            UnityEngine.Debug.Log("[Adjust] trackEvent " + adjustEvent.eventToken);
        }
    }
}
