using LitJson;

namespace BackEnd.Util
{
	public static class JsonKey
	{
		/// <summary>
		/// JsonData가 object이고 key를 가지고 있는지 확인합니다.
		/// </summary>
		public static bool JsonDataContaionsKey(JsonData data, string key)
		{
			if (data is null || !data.IsObject)
			{
				return false;
			}
			return data.ContainsKey(key);
		}
	}
}
