/// <summary>
/// 商品信息
/// </summary>
public class DPSkuInfo {

	/// <summary>
	/// 商品id
	/// </summary>
	public string productId;
	
	/// <summary>
	/// 商品价格
	/// </summary>
	public string price;

	/// <summary>
	/// 货币代码
	/// </summary>
	public string priceCurrencyCode;

	/// <summary>
	/// 商品标题
	/// </summary>
	public string title;

	/// <summary>
	/// 商品描述
	/// </summary>
	public string description;

	/// <summary>
	/// 解析 json，解析成功之后数据填充到相应属性
	/// </summary>
	public void InitWithJson(LitJson.JsonData json)
	{
		// Only these five keys are read. Other keys are ignored, and missing keys leave the field
		// unchanged. Each value is cast to string, so a numeric JSON price will not convert.
		var keys = json.Keys;
		foreach (var key in keys)
		{
			if (key == "productId")
			{
				productId = (string)json[key];
			}
			else if (key == "price")
			{
				price = (string)json[key];
			}
			else if (key == "priceCurrencyCode")
			{
				priceCurrencyCode = (string)json[key];
			}
			else if (key == "title")
			{
				title = (string)json[key];
			}
			else if (key == "description")
			{
				description = (string)json[key];
			}
		}
	}
}
