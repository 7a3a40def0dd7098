using LitJson;

// Base of the save models: each one writes itself to and reads itself from JSON.
public abstract class ModelInfoBase
{
    // Set by any change of saved state; the autosave writes the file while it is set
    public static bool m_bDirty = false;

    public static bool Dirty
    {
        get { return m_bDirty; }
        set { m_bDirty = value; }
    }

    public abstract JsonData GetJsonData();

    public abstract bool InitWithJson(JsonData data);
}
