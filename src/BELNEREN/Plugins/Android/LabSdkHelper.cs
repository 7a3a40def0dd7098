/*
 * Logs a device in to a game server, then drives an in-app purchase SDK and parses its JSON
 * results. BELNERENSdkHelper is a lazily created MonoBehaviour singleton. Its Init subscribes to
 * the purchase SDK's product-list and purchase-complete events and calls StartLogin, whose
 * coroutine stores the player id and token in ClientData, initializes the purchase SDK and queries
 * product details. The resulting BELNERENPruductInfo entries are cached by product id for
 * GetSkuInfo, and Pay results come back as BELNERENOrderInfo to the last callback given to Pay.
 * Update retries login every 30 seconds while the id or token is still empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;
using LitJson;
using UnityEngine.Networking;


/// <summary>
/// Filled from one purchase-complete JSON object. Fields whose keys are absent keep their defaults,
/// so isSuccess stays false when there is no status key.
/// </summary>
public class BELNERENOrderInfo
{
    public bool isSuccess;
    public string count;
    public int status;
    public string expires;
    public string orderId;
    public string originalTransactionId;
    public string productId;
    public int isSandBox;
    public string userId;

    /// <summary>
    /// Unknown keys are skipped. count accepts a JSON int, stored as its decimal string, or a
    /// string; any other type leaves it unset. A status of 100 sets isSuccess to true, and any
    /// other value sets it to false.
    /// </summary>
    public void InitWithJson(JsonData json)
    {
        foreach (string key in json.Keys)
        {
            if (key == "productId")
            {
                this.productId = (string)json[key];
            }
            else if (key == "count")
            {
                if (json[key].IsInt)
                {
                    this.count = Convert.ToString((int)json[key]);
                }
                else if (json[key].IsString)
                {
                    this.count = (string)json[key];
                }
            }
            else if (key == "status")
            {
                this.status = (int)(json[key]);
                this.isSuccess = this.status == 100;
            }
            else if (key == "expires")
            {
                this.expires = (string)(json[key]);
            }
            else if (key == "orderId")
            {
                this.orderId = (string)json[key];
            }
            else if (key == "originalTransactionId")
            {
                this.originalTransactionId = (string)json[key];
            }
            else if (key == "isSandBox")
            {
                this.isSandBox = (int)json[key];
            }
            else if (key == "userId")
            {
                this.userId = (string)json[key];
            }
        }
    }
}

public class BELNERENPruductInfo
{
    public string productId;
    public string price;
    public string priceCurrencyCode;
    public string title;
    public string description;
    public double priceAmount;

    /// <summary>
    /// Maps snake_case keys such as price_currency_code and price_amount onto the fields.
    /// price_amount may be a double or an int (5 becomes 5.0), and any other type leaves
    /// priceAmount at 0.
    /// </summary>
    public void InitWithJson(JsonData json)
    {
        foreach (string key in json.Keys)
        {
            if (key == "productId")
            {
                this.productId = (string)json[key];
            }
            else if (key == "price")
            {
                this.price = (string)json[key];
            }
            else if (key == "price_currency_code")
            {
                this.priceCurrencyCode = (string)json[key];
            }
            else if (key == "title")
            {
                this.title = (string)json[key];
            }
            else if (key == "description")
            {
                this.description = (string)json[key];
            }
            else if (key == "price_amount")
            {
                JsonData o = json[key];
                if (o.IsDouble)
                {
                    this.priceAmount = (double)json[key];
                }
                else if (o.IsInt)
                {
                    this.priceAmount = (int)json[key];
                }
            }
        }

    }
}

public class BELNERENSdkHelper : MonoBehaviour
{
    private static BELNERENSdkHelper m_sInstance = null;

    public delegate void PayCallback(BELNERENOrderInfo info);
    public delegate void QuerySkuDetailsCallback(bool success);

    /// <summary>
    /// Set for the whole run of the CheckLogin coroutine so that Update does not start a second
    /// login.
    /// </summary>
    private bool m_bIsLoginRunning = false;
    /// <summary>
    /// Seconds since the last retry check, advanced every frame by Update.
    /// </summary>
    private float m_nLoginInterval = 0f;

    // 应用可购买查询回调
    protected QuerySkuDetailsCallback m_funQuerySkuCB;
    // 支付回调
    protected PayCallback m_funPayCB;
    /// <summary>
    /// Filled only by OnRequestProducts; QuerySkuDetails treats an empty map as not yet queried.
    /// </summary>
    protected Dictionary<string, BELNERENPruductInfo> m_mapInfo = new Dictionary<string, BELNERENPruductInfo>();
    /// <summary>
    /// Creates the component on the object from ComponentMgr the first time. CheckLogin relies on
    /// m_sInstance being set, which CheckLoginGame ensures by calling this.
    /// </summary>
    public static BELNERENSdkHelper GetInstance()
    {
        if (m_sInstance == null)
        {
            m_sInstance = ComponentMgr.GetInstance().GetObject().AddComponent<BELNERENSdkHelper>();
        }
        return m_sInstance;
    }

    /// <summary>
    /// The purchase events are subscribed before login starts, so the product list requested at the
    /// end of a successful login reaches OnRequestProducts.
    /// </summary>
    public void Init()
    {
        CMPlaySDKUtils.Initialize();
        BELNERENPurchaseUtils.productListReceivedEvent += OnRequestProducts;
        BELNERENPurchaseUtils.purchaseCompleteEvent += OnPayFinished;

        // 设置配置文件语言 目前
        this.SetLanguage(Application.systemLanguage.ToString());
        this.StartLogin();
    }

    /// <summary>
    /// Each time more than 30 seconds pass with no login running, the counter resets, and login is
    /// retried only if the player id or token is empty. The counter keeps growing during a login,
    /// so a check can run on the first frame after that login finishes.
    /// </summary>
    public void Update()
    {
        m_nLoginInterval += Time.deltaTime;
        if (m_nLoginInterval > 30f && !m_bIsLoginRunning)
        {
            m_nLoginInterval = 0f;
            if (string.IsNullOrEmpty(ClientData.m_playerid) || string.IsNullOrEmpty(ClientData.m_token))
            {
                this.StartLogin();
            }
        }
    }
    // 设置语言
    public void SetLanguage(string lan)
    {
        CMPlaySDKUtils.Instance.PullCloudConfigData(lan);
    }

    /**开始登陆*/
    public void StartLogin()
    {
        // The configured IAP codes are sent as a JSON array string, which is later passed to the
        // purchase SDK as its product list.
        JsonData obj = new JsonData();
        obj.SetJsonType(JsonType.Array);
        foreach(IAPPointCfg cfg in Configures.iap.GetPoints())
        {
            obj.Add(cfg.code);
        }
        string device;
        string gameid;
        device = CMPlaySDKUtils.Instance.getDeviceId();
        gameid = "1015";
        // 调用接口登陆
        Debug.Log("into Login Start UNITY_ANDROID: " + device);
        CheckLoginGame(device, gameid, obj.ToJson());
    }

    public static void CheckLoginGame(string deviceid, string gameid,string productid)
    {
        Debug.Log("into Login CheckLoginGame");
        GetInstance().StartCoroutine(CheckLogin(deviceid, gameid,productid));
    }

    /// <summary>
    /// Success requires no network error, HTTP 200 and a JSON body whose status is "ok"; only then
    /// are the id and token stored, the purchase SDK initialized and product details queried. Any
    /// other outcome is only logged, and the running flag is cleared on every path that reaches the
    /// end.
    /// </summary>
    public static IEnumerator CheckLogin(string m_deviceId, string m_gameId,string m_productid)
    {
        m_sInstance.m_bIsLoginRunning = true;

        Debug.Log("into Login CheckLogin");
        // 生成新的登陆场景
        ClientData.m_secenid = System.Guid.NewGuid().ToString().Substring(0, 10);
        UnityWebRequest webrequest = UnityWebRequest.Get("https://gameapi.example/login");
        webrequest.SetRequestHeader("device", m_deviceId);
        webrequest.SetRequestHeader("platform", "11");
        webrequest.SetRequestHeader("timestamp", GetTimeStamp());
        webrequest.SetRequestHeader("scene", ClientData.m_secenid);
        webrequest.SetRequestHeader("protocol", "1.0.00");
        webrequest.SetRequestHeader("gameid", m_gameId);
        webrequest.SetRequestHeader("platformkind", "0");
        // The timeout is in seconds.
        webrequest.timeout = 10;
        yield return webrequest.Send();
        Debug.Log("into Login webrequest.Send");
        if (!webrequest.isNetworkError)
        {
            Debug.Log("into Login !webrequest.isNetworkError");
            if (webrequest.responseCode == 200)
            {
                Debug.Log("into Login responseCode == 200");
                Dictionary<string, object> js =
                    Json.Deserialize(webrequest.downloadHandler.text) as Dictionary<string, object>;
                if (js != null && js.ContainsKey("status") && Convert.ToString(js["status"]) == "ok")
                {
                    Debug.Log("into Login login success");
                    // 登陆成功 获取玩家信息
                    ClientData.m_playerid = Convert.ToString(js["id"]);
                    ClientData.m_token = Convert.ToString(js["token"]);
                    Debug.Log("into Login m_playerid =" + ClientData.m_playerid);
                    Debug.Log("into Login m_token received");
                    BELNERENPurchaseUtils.InitPurchaseSDK("https://gameapi.example/platformPay/gpPay?protocolVer=", ClientData.m_playerid, "0", m_productid, m_gameId, ClientData.m_token, ClientData.m_secenid);

                    // Passes whatever callback an earlier QuerySkuDetails call stored, which may
                    // be null.
                    m_sInstance.QuerySkuDetails(m_sInstance.m_funQuerySkuCB);
                }
                else
                {
                    Debug.Log(System.String.Format("into Login login failed: responseCode = {0}",
                        webrequest.responseCode));
                }
            }
            else
            {
                Debug.Log(System.String.Format("into Login responseCode ={0}", webrequest.responseCode));
            }
        }
        webrequest.Dispose();
        m_sInstance.m_bIsLoginRunning = false;
    }

    /// <summary>
    /// Returns whole Unix seconds as a string; Convert.ToInt64 rounds the fractional seconds, so
    /// 1234.6 becomes "1235".
    /// </summary>
    public static string GetTimeStamp()
    {
        return System.Convert.ToInt64((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
    }

    /// <summary>
    /// 返回一个商品信息包
    /// </summary>
    /// <param name="productId">商品编号id</param>
    public BELNERENPruductInfo GetSkuInfo(string productId)
    {
        // Returns null for a product that is not cached, including before the product query has
        // finished.
        BELNERENPruductInfo info = null;
        m_mapInfo.TryGetValue(productId, out info);
        return info;
    }

    /// <summary>
    /// 创建支付
    /// </summary>
    /// <param name="productId">商品编号id</param>
    /// <param name="cb">调用sdk自己的付款回调</param>
    public void Pay(string productId, PayCallback cb)
    {
        // Only one payment callback is kept, so a second Pay before the first finishes replaces
        // it. buyProduct uses ClientData.m_playerid, which is set only by a successful login.
        m_funPayCB = cb;
        // 必须先调用登陆
        // 创建订单
        Debug.Log("开始支付");
        Debug.Log("UserId:" + ClientData.m_playerid);
        Debug.Log("productId:" + productId);
        BELNERENPurchaseUtils.Instance.buyProduct(ClientData.m_playerid, "0", productId);
    }
    /// <summary>
    /// 查询可购买的商品结果
    /// </summary>
    /// <param name="cb">先查询可购买的商品，查询成功后会自动获取附加获取价格信息 </param>
    public void QuerySkuDetails(QuerySkuDetailsCallback cb)
    {
        Debug.Log("Start- 开始查询可购买列表 -------------------------");
        // 先请求查询所有能查询到的账单
        if (m_mapInfo.Count < 1)
        {
            m_funQuerySkuCB = cb;
            // 需要配置参数列表
            JsonData skulist = new JsonData();
            skulist.SetJsonType(JsonType.Array);
            foreach (IAPPointCfg cfg in Configures.iap.GetPoints())
            {
                skulist.Add(cfg.code);
            }
            Debug.Log("Start- 查询id: " + skulist.ToJson());
            BELNERENPurchaseUtils.Instance.requestProducts(skulist.ToJson());

        }
        else
        {
            if (cb != null)
            {
                cb(true);
            }
        }
    }
    /// <summary>
    /// Expects a JSON array of product objects and caches each by productId; a productId already in
    /// the cache makes Dictionary.Add throw. The stored query callback then gets true and is not
    /// cleared.
    /// </summary>
    protected void OnRequestProducts(string data)
    {
        JsonData json = JsonMapper.ToObject(data);
        for (int i = 0; i < json.Count; i++)
        {
            BELNERENPruductInfo info = new BELNERENPruductInfo();
            info.InitWithJson(json[i]);
            m_mapInfo.Add(info.productId, info);
        }
        if (m_funQuerySkuCB != null)
        {
            m_funQuerySkuCB(true);
        }
    }

    /// <summary>
    /// Parses one order object and passes it to the callback from the latest Pay call.
    /// </summary>
    protected void OnPayFinished(string data)
    {
        JsonData json = JsonMapper.ToObject(data);
        BELNERENOrderInfo info = new BELNERENOrderInfo();
        info.InitWithJson(json);
        if (m_funPayCB != null)
        {
            m_funPayCB(info);
        }
    }
}
