/// <summary>
/// 登陆后的客户端数据: 玩家id, token, 登陆场景id (BELNERENSdkHelper 写入和读取)
/// </summary>
public static class ClientData
{
    // 玩家id, 登陆成功后由服务器给出
    public static string m_playerid;
    // 登陆token
    public static string m_token;
    // 每次登陆生成的场景id
    public static string m_secenid;
}
