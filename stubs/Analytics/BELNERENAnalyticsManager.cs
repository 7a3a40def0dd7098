// Stands for BELNERENAnalyticsManager, the publisher SDK's event tracker, as StatsController calls it.
// Nothing is recorded or sent.
using System.Collections.Generic;

public static class BELNERENAnalyticsManager
{
    public static void setDebug(bool debug) { }

    public static void Initialize() { }

    public static void track() { }

    public static void trackEvent(string eventId, Dictionary<string, string> data) { }

    public static void trackEventPurchase(string id, double amount, double amount2, string currencyType) { }
}
