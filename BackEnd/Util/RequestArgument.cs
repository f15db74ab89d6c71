using System.Collections;

namespace BackEnd.Util
{
	/// <summary>
	/// 서버에 보낼 한 건의 요청 정보 (요청 시각, 주소, 본문)
	/// </summary>
	public class RequestArgument
	{
		public string InDate;
		public string RequestUrl;
		// Sent as the JSON body; null sends no body.
		public SortedList List;
	}
}
