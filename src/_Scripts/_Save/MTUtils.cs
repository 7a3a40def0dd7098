using System;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;

// Helpers of the save layer: time stamps, random numbers, JSON files
public static class MTUtils
{
    // Time stamps are seconds since 1970-01-01 on the same (local) clock as DateTime.Now
    private static readonly DateTime EPOCH = new DateTime(1970, 1, 1);
    private static readonly byte[] CODE_KEY = Encoding.UTF8.GetBytes("mt.save");
    private static readonly System.Random s_random = new System.Random();

    public static long DateTime2Timestamp(DateTime dt)
    {
        return (dt - EPOCH).Ticks / TimeSpan.TicksPerSecond;
    }

    public static DateTime Timestamp2DateTime(long ts)
    {
        return EPOCH.AddSeconds(ts);
    }

    public static long JsonData2Timestamp(JsonData data)
    {
        return data.IsInt ? (int)data : (long)data;
    }

    public static DateTime JsonData2DateTime(JsonData data)
    {
        return Timestamp2DateTime(JsonData2Timestamp(data));
    }

    // Days since 1970-01-01 of a time stamp
    public static int GetDays(long timestamp)
    {
        return (int)(timestamp / 86400);
    }

    // min included, max excluded
    public static int Random(int min, int max)
    {
        return s_random.Next(min, max);
    }

    public static bool SaveJsonToFile(JsonData data, string path, bool encode)
    {
        try
        {
            string text = data.ToJson();
            if (encode)
                text = Convert.ToBase64String(Code(Encoding.UTF8.GetBytes(text)));
            File.WriteAllText(path, text);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Save Json Error:" + e.Message);
            return false;
        }
    }

    // null when the file is missing or cannot be read
    public static JsonData LoadJsonFromFile(string path, bool encoded)
    {
        try
        {
            string text = File.ReadAllText(path);
            if (encoded)
                text = Encoding.UTF8.GetString(Code(Convert.FromBase64String(text)));
            return JsonMapper.ToObject(text);
        }
        catch (Exception e)
        {
            Debug.LogError("Load Json Error:" + e.Message);
            return null;
        }
    }

    // The encoding: bytes xor a fixed key (then Base64 on disk); applying it twice restores the bytes
    private static byte[] Code(byte[] bytes)
    {
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] ^= CODE_KEY[i % CODE_KEY.Length];
        return bytes;
    }
}
