/// <summary>
/// 订单信息 (DynamicPay 的订单), 与 BELNERENOrderInfo 是同一种订单: 继承它的商品id, 订单id 和成功标记
/// </summary>
public class DPOrderInfo : BELNERENOrderInfo
{
    /// <summary>
    /// 是否成功, 即 isSuccess
    /// </summary>
    public bool bIsSuccess
    {
        get { return isSuccess; }
        set { isSuccess = value; }
    }

    /// <summary>
    /// 是否是补单
    /// </summary>
    public bool bIsRecovery;

    /// <summary>
    /// 支付凭证
    /// </summary>
    public string token;

    /// <summary>
    /// 支付时间
    /// </summary>
    public long timestamp;

    /// <summary>
    /// 应用包名
    /// </summary>
    public string packageName;

    /// <summary>
    /// 渠道订单id
    /// </summary>
    public string channelOrderId;
}
