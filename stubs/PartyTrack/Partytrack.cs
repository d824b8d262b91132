// Stand-in for the PartyTrack ad-tracking SDK: accepts the calls and sends nothing.
public static class Partytrack
{
    public static bool Started { get; private set; }

    public static void start(int appId, string appKey)
    {
        Started = true;
    }

    public static void sendEvent(string eventName) { }

    public static void sendPayment(string itemName, int itemNum, string currency, double price) { }
}
