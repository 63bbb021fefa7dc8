// Stand-in for the device's local notifications (the native plugin): scheduling and cancelling only log.
public static class LocalNotification {
    static int scheduled;

    public static void Schedule(int delaySeconds, string text) {
        scheduled++;
        UnityEngine.Debug.Log("[LocalNotification] scheduled in " + delaySeconds + "s: " + text);
    }

    public static void CancelAll() {
        if (scheduled > 0) {
            UnityEngine.Debug.Log("[LocalNotification] cancelled " + scheduled);
        }
        scheduled = 0;
    }
}
