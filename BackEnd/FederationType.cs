namespace BackEnd
{
	/// <summary>
	/// 페더레이션 가입에 쓰는 계정 종류 (서버에는 소문자로 보냅니다)
	/// </summary>
	public enum FederationType
	{
		Google
	}
}
