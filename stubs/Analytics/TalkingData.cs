// Stands for the TalkingData Game Analytics SDK (TalkingDataGA, TDGAAccount, TDGAVirtualCurrency,
// TDGAItem, TDGAMission, AccountType, Gender) as StatsController calls it. Nothing is recorded or sent;
// GetDeviceId gives a stable, non-empty id for this machine and user.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public enum AccountType
{
    ANONYMOUS = 0,
    REGISTERED = 1
}

public enum Gender
{
    UNKNOWN = 0,
    MALE = 1,
    FEMALE = 2
}

public static class TalkingDataGA
{
    static string s_deviceId;

    public static void OnStart(string appId, string channelId) { }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters) { }

    // the same id on every call and every run on this machine and user
    public static string GetDeviceId()
    {
        if (s_deviceId == null)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
            s_deviceId = Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
        }
        return s_deviceId;
    }
}

public class TDGAAccount
{
    public static TDGAAccount SetAccount(string accountId)
    {
        return new TDGAAccount();
    }

    public void SetAccountType(AccountType type) { }

    public void SetGender(Gender type) { }

    public void SetLevel(int level) { }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType) { }

    public static void OnChargeSuccess(string orderId) { }

    public static void OnReward(double virtualCurrencyAmount, string reason) { }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) { }

    public static void OnUse(string item, int itemNumber) { }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId) { }

    public static void OnCompleted(string missionId) { }
}
