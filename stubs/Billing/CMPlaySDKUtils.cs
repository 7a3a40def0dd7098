// Stands for CMPlaySDKUtils, the publisher SDK's utilities (cloud config, device id, data reports) as
// BELNERENSdkHelper and StatsController call them. Nothing is pulled or reported; getDeviceId gives a
// stable, non-empty id for this machine and user.
using System;
using System.Security.Cryptography;
using System.Text;

public class CMPlaySDKUtils
{
    static CMPlaySDKUtils s_instance = new CMPlaySDKUtils();
    string m_deviceId;

    public static CMPlaySDKUtils Instance
    {
        get { return s_instance; }
    }

    public static void Initialize() { }

    public void PullCloudConfigData(string lan) { }

    public void ReportData(string tableName, string data) { }

    public string getDeviceId()
    {
        if (m_deviceId == null)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("cmplay/" + Environment.MachineName + "/" + Environment.UserName));
            m_deviceId = Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
        }
        return m_deviceId;
    }
}
