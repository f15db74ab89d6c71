using LitJson;
using BackEnd;
using BackEnd.Util;
using UnityEngine;

namespace BackEnd
{
	/// <summary>
	/// Http request에 대한 결과를 받을 수 있는 class ( Server로 부터 받는 결과의 종류는 dictionary 타입 )
	/// statusCode, errorCode, message는 모든 결과 값에서 반드시 포함됨
	/// returnValue는 client가 원하는 data를 refresh_token, access_token, toekn_type과
	/// client가 요청한 파라미터에 따라 다를 수 있음
	/// </summary>
	public class BackendReturnObject
	{
		/// <summary>
		/// Holds one server reply as raw strings; statusCode decides IsSuccess, returnValue is the
		/// JSON body that the helper methods parse.
		/// </summary>
		private string statusCode;
		private string errorCode;
		private string message;
		private string returnValue;

		/// <summary>
		/// Token fields are set only through the internal setters and are left untouched by Clear.
		/// </summary>
		private string authorizeCode;
		private string accessToken;
		private string refreshToken;

		public BackendReturnObject()
		{
		}

		~BackendReturnObject()
		{
		}

		/// <summary>
		/// 이전에 받내왔던 리턴 객체의 정보를 지운다.
		/// </summary>
		public void Clear()
		{
			statusCode = null;
			errorCode = null;
			message = null;
			returnValue = null;
		}

		protected internal string GetAccessToken()
		{
			return this.accessToken;
		}
	
		protected internal string GetrefreshToken()
		{
			return this.refreshToken;
		}

		protected internal string GetAuthorizeCode()
		{
			return this.authorizeCode;
		}

		protected internal void SetAuthorizeCode(string code)
		{
			this.authorizeCode = code;
		}

		protected internal void SetAccessToken(string token)
		{
			this.accessToken = token;
		}

		protected internal void SetRefreshToken(string token)
		{
			this.refreshToken = token;
		}

		protected internal void SetStatusCode(string code)
		{
			this.statusCode = code;
		}

		/// <summary>
		/// 응답 값의 상태 코드를 반환한다.
		/// </summary>
		public string GetStatusCode()
		{
			return this.statusCode;
		}

		protected internal void SetErrorCode(string code)
		{
			this.errorCode = code;
		}

		/// <summary>
		/// 응답 값의 에러 코드를 반환한다.
		/// </summary>
		public string GetErrorCode()
		{
			return this.errorCode;
		}

		protected internal void SetMessage( string code )
		{
			this.message = code;
		}

		/// <summary>
		/// 응답 값의 메세지를 반환한다.
		/// </summary>
		public string GetMessage()
		{
			return this.message;
		}

		protected internal void SetReturnValue(string code)
		{
			this.returnValue = code;
		}

		/// <summary>
		/// 응답 값의 returnValue를 string 형태로 반환한다.
		/// </summary>
		/// <returns></returns>
		public string GetReturnValue()
		{
			return this.returnValue;
		}

		public JsonData GetReturnValuetoJSON()
		{
			// Parses on every call, so a null or non-JSON returnValue surfaces here as a LitJson
			// exception.
			return JsonMapper.ToObject(this.returnValue);
		}

		public override string ToString()
		{
			//BackendReturnObject 의 string값을 리턴한다.
			string msg = "";

			// Null fields are left out, so a reply with nothing set prints as an empty string.
			if (!(statusCode is null))
			msg = msg + "statusCode : " + statusCode + "\n";

			if (!(errorCode is null))
				msg = msg + "errorCode : " + errorCode + "\n";

			if (!(message is null))
				msg = msg + "message : " + message + "\n";

			if (!(returnValue is null))
				msg = msg + "returnValue : " + returnValue + "\n";

			return msg;
		}

		/// <summary>
		/// 일반적인 JsonData를 통해 얻어낸 rows 데이터에 대해서 JsonData에 type으로 변환해주는 method
		/// JsonData Type을 이용하는 개발시 json을 array형태로 받아오는 경우가 있는데
		/// 해당 method는 array형태의 데이터를 array 형으로 변환하여 사용하실 수 있게 reutrn 합니다.
		/// </summary>
		/// <returns></returns>
		public JsonData Rows()
		{
			// Starts from an empty JsonData so a reply without "rows" yields an empty value
			// instead of throwing on the missing key.
			JsonData rows = new JsonData();
			JsonData resultJsonData = JsonMapper.ToObject(this.returnValue);

			if (JsonKey.JsonDataContaionsKey(resultJsonData, "rows"))
			{
				rows = resultJsonData["rows"];
			}
			return rows;
		}

		/// <summary>
		/// 응답 값에 inDate 키가 포함되어 있는지 확인한다.
		/// </summary>
		/// <returns></returns>
		public bool HasInDate()
		{
			// Parses the body again on each call; a missing key only logs a warning and returns
			// false.
			JsonData resultJsonData = LitJson.JsonMapper.ToObject(returnValue);
			if (JsonKey.JsonDataContaionsKey(resultJsonData, "inDate"))
			{
				return true;
			}
			Debug.LogWarning("not found key");
			return false;
		}

		/// <summary>
		/// 게임 데이터 전체 목록을 수정하는 경우 inDate를 사용하여 데이터 수정을 진행하는데,
		/// 여러 개의 데이터를 수정하더라도 가장 일찍 수정된 한 개의 데이터 inDate 값이 return 됩니다.
		/// note : 리턴된 inDate는 사용자 이미지 수정 시 필요합니다.
		/// </summary>
		/// <returns></returns>
		public string GetInDate()
		{
			JsonData resultJsonData = LitJson.JsonMapper.ToObject(returnValue);
			if (JsonKey.JsonDataContaionsKey(resultJsonData, "inDate"))
			{
				return resultJsonData["inDate"].ToString();
			}
			// The missing case returns this literal text rather than null, so callers must check
			// HasInDate first or compare against it.
			return "not found Key";
		}

		/// <summary>
		/// getAppleIapList()  nation  firstKey Json Data
		/// </summary>
		/// <returns></returns>
		public JsonData FirstKey()
		{
			// Same pattern as Rows: an empty JsonData stands in when "firstKey" is absent.
			JsonData firstKeyValue = new JsonData();

			JsonData resultJsonData = JsonMapper.ToObject(this.returnValue);

			if (JsonKey.JsonDataContaionsKey(resultJsonData, "firstKey"))
			{
				firstKeyValue = resultJsonData["firstKey"];
			}

			return firstKeyValue;
		}

		/// <summary>
		/// getAppleIapList() nation  firstKey stirng
		/// </summary>
		/// <returns></returns>
		public string FirstKeyString()
		{
			string firstKeyValue = "";

			JsonData resultJsonData = JsonMapper.ToObject(this.returnValue);

			if (JsonKey.JsonDataContaionsKey(resultJsonData, "firstKey"))
			{
				// ToJson keeps the value serialized, so an object key comes back as JSON text; the
				// missing case yields "".
				firstKeyValue = resultJsonData["firstKey"].ToJson();
			}

			return firstKeyValue;
		}

		/// <summary>
		/// 응답 값에 firstKey 키가 포함되어 있는지 확인한다.
		/// </summary>
		/// <returns></returns>
		public bool HasFirstKey()
		{
			JsonData resultJsonData = JsonMapper.ToObject(returnValue);
			if (JsonKey.JsonDataContaionsKey(resultJsonData, "firstKey"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 응답 값의 정상 응답 여부를 알려주는 method
		/// response code가 200, 201, 204, 208인 경우 true를 return
		/// 그외에는 false를 return한다.
		/// </summary>
		/// <returns></returns>
		public bool IsSuccess()
		{
			// Status is compared as text, so "200" passes but " 200" or a null status falls to
			// default and fails.
			switch (statusCode)
			{
				case "200":
				case "201":
				case "204":
				case "208":
					return true;
				default:
					return false;
			}
		}
	}
}
