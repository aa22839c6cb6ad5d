// Stand-in for Prime31's FlurryAndroid (not its code): analytics that record nothing.
public static class FlurryAndroid
{
    public static void enableAppCircle(string appCircleId) { }

    public static void onStartSession(string apiKey) { }

    public static void onEndSession() { }

    public static void onPageView() { }

    public static void setContinueSessionMillis(long milliseconds) { }
}
