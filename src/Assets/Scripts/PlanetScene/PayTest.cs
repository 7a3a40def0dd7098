/*
 * Singleton set in Awake whose Pay only logs the store and item config ids and shows that text in
 * a message box through NotificationCenter; no purchase takes place.
 */
using UnityEngine;

/// <summary>
/// 关于付费的全部管理类
/// </summary>
public class PayTest : MonoBehaviour {

    public static PayTest s_Instance = null;

    // Use this for initialization
    void Awake ()
    {
        s_Instance = this;

    }

    public static PayTest GetInstance()
    {
        return s_Instance;
    }

    void Start()
    {
             
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    
    public void Pay(StoreCfg store_cfg, ItemCfg item_cfg)
    {
        string str = "支付测试...";
        str += store_cfg.id + " , "  + item_cfg.id;
        Debug.Log(str);

        NotificationCenter.s_Instance.ShowMsgBox(str, NotificationCenter.eCallBackEventType.none);
        
    }
}
