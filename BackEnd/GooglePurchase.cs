using LitJson;

namespace BackEnd
{
	/// <summary>
	/// 구글 결제 영수증 ( {"Payload": "{\"json\": \"{...purchase...}\", \"signature\": ...}"} ) 을 읽습니다.
	/// Payload 와 json 은 문자열로 담긴 JSON 이거나 바로 object 입니다.
	/// </summary>
	public class GooglePurchase
	{
		public GooglePayload PayloadData;

		public static GooglePurchase FromJson(string json)
		{
			JsonData receipt = JsonMapper.ToObject(json);
			JsonData payload = Inner(receipt["Payload"]);

			GooglePurchase purchase = new GooglePurchase();
			purchase.PayloadData = new GooglePayload();
			purchase.PayloadData.PurchaseData = new GooglePurchaseData();

			JsonData data = Inner(payload["json"]);
			purchase.PayloadData.PurchaseData.productId = data["productId"].ToString();
			purchase.PayloadData.PurchaseData.purchaseToken = data["purchaseToken"].ToString();
			return purchase;
		}

		private static JsonData Inner(JsonData value)
		{
			return value.IsString ? JsonMapper.ToObject(value.ToString()) : value;
		}
	}

	public class GooglePayload
	{
		public GooglePurchaseData PurchaseData;
	}

	public class GooglePurchaseData
	{
		public string productId;
		public string purchaseToken;
	}
}
