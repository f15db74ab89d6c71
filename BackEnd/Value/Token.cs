/// <summary>
/// 현재 로그인한 유저의 토큰을 보관합니다.
/// </summary>
namespace BackEnd.Value
{
	public static class Token
	{
		// Filled by BackendUtils and Backend from PlayerPrefs at start-up and by
		// Back_Member.SaveToken after each sign-up or login; ServerNetWork sends accessToken.
		public static string accessToken = "";
		public static string refreshToken = "";
	}
}
