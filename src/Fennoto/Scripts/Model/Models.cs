/*
 * Holds the shared save root returned by GetInstance and created on first call: a UserInfo plus
 * the save file id. GetJsonData writes the UserInfo object and adds the id under "saveId" only
 * when the id is non-empty. InitWithJson rebuilds both from such an object.
 */
using LitJson;

// Root of the save: the player's UserInfo and the id of the save file
public class Models : ModelInfoBase
{
    private const string SAVE_FILE_ID = "saveId";

    private static Models s_Instance = null;

    private UserInfo m_userInfo = new UserInfo();
    private string m_szSaveFileId = null;

    public static Models GetInstance()
    {
        if (s_Instance == null)
            s_Instance = new Models();
        return s_Instance;
    }

    public UserInfo GetUserInfo()
    {
        return m_userInfo;
    }

    public override JsonData GetJsonData()
    {
        JsonData data = m_userInfo.GetJsonData();
        if (!string.IsNullOrEmpty(m_szSaveFileId))
            data[SAVE_FILE_ID] = m_szSaveFileId;
        return data;
    }

    // Replaces the whole state with the one in data
    public override bool InitWithJson(JsonData data)
    {
        // Starts from a fresh UserInfo and a null id, so nothing from the previous state survives
        // loading data that lacks some keys.
        m_userInfo = new UserInfo();
        m_szSaveFileId = null;
        if (data.Keys.Contains(SAVE_FILE_ID))
            m_szSaveFileId = (string)data[SAVE_FILE_ID];
        return m_userInfo.InitWithJson(data);
    }

    public string GetSaveFileId()
    {
        return m_szSaveFileId;
    }

    public void SetSaveFileId(string id)
    {
        m_szSaveFileId = id;
        m_bDirty = true;
    }
}
