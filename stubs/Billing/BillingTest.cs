// Not part of any SDK: the one switch of the billing stand-ins. Every purchase answers unpaid until a
// test calls SetPaidForTest(true); no key, setting, environment variable or date changes it.
public static class BillingTest
{
    public static bool Paid { get; private set; }

    public static void SetPaidForTest(bool paid)
    {
        Paid = paid;
    }
}
