using UnityEngine;

public class UITanGeCheCounter : MonoBehaviour
{
    public TanGeChe.eTanGeCheCounterType m_eType;


    bool m_bDestroyed;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// -1 means no index has been set.
    /// </summary>
    int _nListIndex = -1; // 自己所在的是第几个Item
    public void SetListIndex(int nIndex)
    {
        _nListIndex = nIndex;
    }

    public int GetListIndex()
    {
        return _nListIndex;
    }

    /// <summary>
    /// 指定需要删除的Itemu计数器
    /// </summary>
    public virtual void SetDestroyed(bool bDestroyed)
    {
        // Only marks the counter; nothing in this class destroys it.
        m_bDestroyed = bDestroyed;
    }

    /// <summary>
    /// 是否需要删除
    /// </summary>
    public bool IsDestroyed()
    {
        return m_bDestroyed;
    }
}
